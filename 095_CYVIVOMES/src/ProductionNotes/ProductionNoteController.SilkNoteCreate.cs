/*
 * Creates silk production notes (batches) for silk work orders that do not have one yet, and
 * returns how many work orders succeeded. CreateProductionNotes loads recent scheduling rows,
 * groups them by work order, and batch-loads the work orders, process ids and sale orders they
 * need. For each work order, CheckSilkProNoteCreate skips work orders that already have a note. It
 * then joins the contract, customer, factory and weaving values and hands them to one of four note
 * builders. Finally it updates the work order's shipment-region flags; errors are collected into
 * msg per work order instead of stopping the run.
 */
using ProcessPrimaryNameEnum = CYVIVO.Core.Processs.Enums.ProcessNameEnum;
using System;
using System.Collections.Generic;
using System.Linq;



using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using CYVIVO.Common;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.SO.SaleOrders;
using SaleOrder = CYVIVO.SO.SaleOrders.SaleOrder;
using CYVIVO.Items;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.WMS.Shipment.Shipment.SaleOutSO;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController : DomainController
    {
        /// <summary>
        /// Returns the number of work orders handled without an exception; msg gathers the messages
        /// of those that failed. workOrderCount limits the scheduling rows read, not the work
        /// orders, so several rows of one work order share that limit.
        /// </summary>
        public virtual int CreateProductionNotes(int workOrderCount,out string msg)
        {          
            var successcount = 0;
            msg = "";

            // Database time is used so the three-month window and the note dates follow the server
            // clock, not the local one.
            var now = RepositoryFactory.Find<WorkOrder>().GetDbTime();

            // Clamps the page size: 60000 becomes 50000, 0 or -5 becomes 100, and 200 stays 200.
            if (workOrderCount > 50000)
            {
                workOrderCount = 50000;
            }
            else if (workOrderCount<=0)
            {
                workOrderCount = 100;
            }
            var pagingInfo = new PagingInfo() { PageNumber = 1, PageSize = workOrderCount };

            var mrpList = new List<string>() { "A01", "A02", "A06" };
            var beginTime = now.AddMonths(-3);
            // Picks the newest-updated scheduling rows whose work order is a silk note type, has
            // not been flagged as having a note, and was created in the last three months,
            // excluding the listed MRP codes. View properties are eager-loaded so each row's
            // WorkOrder is available below.
            var lstSchedulings = Query<SchedulingBase>().LeftJoin<WorkOrder>((x, y) => x.WorkOrderId == y.Id).Where<WorkOrder>((x, y) => y.NoteType == WorkOrderNoteType.Silk && y.IsCreatedNote == YesNo.No && y.CreateDate >= beginTime && !mrpList.Contains(y.MRP)).OrderByDescending(p => p.UpdateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            if (lstSchedulings.Count == 0)
            {
                successcount = 0;
            }
            else
            {
                // A process marked as Mesh must exist before any work order is handled; without
                // one the whole call throws rather than failing per work order.
                var woProdNoteprocess = Query<Process>().Where(p => p.PrimaryName == ProcessPrimaryNameEnum.Mesh).FirstOrDefault();
                if (woProdNoteprocess == null) throw new ValidationException("请在工序菜单,新建一条【工序名字标识】是【网丝】的工序。".L10N());
                var woProdNoteProcess = woProdNoteprocess;
                // Groups the rows by work order; each group becomes one loop pass and one
                // production note path.
                var dictWorkOrderSchedulingList = lstSchedulings.GroupBy(p => p.WorkOrderId).ToDictionary(p => p.Key, p => p.ToList());

                // Collects distinct positive work-order ids so all work orders are fetched in one
                // call instead of one query per group.
                var woIdList = lstSchedulings.Where(p => p.WorkOrderId > 0).Select(p => p.WorkOrderId).Distinct().ToList();
                List<double> idList = new List<double>();
                foreach (var v in woIdList)
                {
                    if (v != null)
                        idList.Add((double)v);
                }
                var lstWOs = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderList(idList);
                var dictWO = lstWOs.ToDictionary(p => p.Id);

                var processCodes = new List<string>() { "LS", "QS" };
                // Ids of the processes with the listed codes; a group whose first row uses one of
                // these goes to the grass-silk builder.
                var grassProcessIdList = Query<Process>().Where(p => processCodes.Contains(p.Code)).ToList().Select(p => p?.Id).ToList();

                var contractCodes = lstSchedulings.Select(p => p.ContractNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();

                // Sale orders for every contract number in the page are loaded once and filtered
                // per work order below.
                var lstSaleOrders = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderList(contractCodes);
                foreach (var sch in dictWorkOrderSchedulingList)
                {                
                    // Each work order runs in its own try block, so one failure adds its message
                    // to msg and the loop moves on; messages are appended with no separator.
                    try
                    {
                        var wo = sch.Value.FirstOrDefault().WorkOrder;
                        if (wo == null)
                        {
                            continue;
                        }

                        // Skips work orders that already have a silk note; that check also sets
                        // their flag so the query above no longer returns them.
                        if (CheckSilkProNoteCreate(wo.Id))
                            continue;

                        WorkOrder newwo = null;
                        if (dictWO.ContainsKey(wo.Id))
                            newwo = dictWO[wo.Id];
                        // The work order must be among the batch-loaded ones; otherwise this group
                        // fails into msg.
                        if (newwo == null) throw new ValidationException("不存在Id[{0}]的工单。".L10nFormat(wo.Id));
                        var schList = sch.Value.AsEntityList();
                        var sch1 = schList.FirstOrDefault();
                        // Re-filters the full row list by work order id, giving the same rows as
                        // the group, for the joined text values below.
                        var schListP = lstSchedulings.Where(p =>p.WorkOrderId == wo.Id).ToList();

                        //增加特殊合同ID
                        var hasSpclContract = SpclContractEnum.No;
                        // The note is marked as having a special contract when at least one of the
                        // work order's rows has one.
                        List<SchedulingBase> spclList = lstSchedulings.Where(p => p.WorkOrderId == wo.Id && p.HasSpclContract == SpclContractEnum.Has).ToList();
                        if (spclList.Count > 0)
                        {
                            hasSpclContract = SpclContractEnum.Has;
                        }

                        List<string> strContracterList = new List<string>();
                        string strContractNos = null;
                        if (schListP.Count > 0)
                        {
                            strContracterList = schListP.Select(p => p.ContractNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();

                            if (strContracterList.Count > 0)
                            {
                                // Distinct non-empty contract numbers joined by commas, e.g. two
                                // rows with C1 and one with C2 give "C1,C2"; null when there are
                                // none.
                                strContractNos = string.Join(",", strContracterList);
                            }
                        }

                        string strCustomerShortNames = null;
                        if (strContracterList.Count > 0)
                        {
                            List<SaleOrder> lstSales = lstSaleOrders.Where(x => strContracterList.Contains(x.Code)).ToList();
                            if (lstSales.Count > 0)
                            {
                                List<string> customerNameList = lstSales.Select(p => p.CustomerShortName).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                                if (customerNameList.Count > 0)
                                {
                                    strCustomerShortNames = string.Join(",", customerNameList);
                                }
                            }
                        }
                        // Customer names taken from the scheduling rows replace the sale-order
                        // short names whenever at least one is present; the sale-order names are
                        // kept only when the rows carry none.
                        List<string> strCustomNameList = schListP.Select(p => p.CustName).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                        if (strCustomNameList.Count > 0)
                        {
                            strCustomerShortNames = string.Join(",", strCustomNameList);
                        }
                    
                        Enterprise allocateFactory = null;
                        List<string> allocateFactoryCodeList = schListP.Select(p => p.AllocateFactory).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                        if (allocateFactoryCodeList.Count > 0)
                        {
                            // Only the first factory found for the distinct codes is used as the
                            // allocated factory.
                            var enterprises = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesByCodes(allocateFactoryCodeList, EnterpriseType.Factory);
                            allocateFactory = enterprises.FirstOrDefault();
                        }
                        string weavingTypeNotMap = null;
                        List<string> weavingTypeNotMaplist = schListP.Select(p => p.SingleWeaving).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                        if (weavingTypeNotMaplist.Count > 0)
                        {
                            weavingTypeNotMap = string.Join(",", weavingTypeNotMaplist);
                        }

                        //纱网工单特殊处理
                        YesNo isSpunyarnOrIsControl = YesNo.No;
                        // The flag is set only for this MRP and these two external codes; it is
                        // passed to every builder except the mesh one.
                        if (newwo.ProductMrpView == "B03" && (newwo.ExternalCodeView == "S000001" || newwo.ExternalCodeView == "S000002"))
                        {
                            isSpunyarnOrIsControl = YesNo.Yes;
                        }
                        //格陵兰工单特殊处理
                        if (newwo.ProductMrpView == "B02" && newwo.ExternalCodeView == "S000001" && !newwo.ProductSpecModel.IsNullOrEmpty() && newwo.ProductSpecModel.Contains("Greenland"))
                        {                        
                            // Checked first, so a matching work order always gets a mesh note even
                            // if its process would match a later branch.
                            CreateMeshProcessNote(schList, wo, strContractNos, strCustomerShortNames, allocateFactory, weavingTypeNotMap, woProdNoteProcess, now, hasSpclContract);
                        } 
                        else if (grassProcessIdList.Contains(sch1.MesProcessId))
                        {
                            //草丝
                            CreateGrassSilkProcessNote(schList, wo, strContractNos, strCustomerShortNames, allocateFactory, weavingTypeNotMap, isSpunyarnOrIsControl, now, hasSpclContract);
                        }
                        else if(sch1.Process == SchedulingProcess.Twisting || sch1.Process == SchedulingProcess.RingSpinning)//定型，加捻卷制生成批次不生成条码
                        {
                            // Branch order matters: only the first matching builder runs, and the
                            // common builder takes every group that matches none.
                            CreateTwistingRingSpinningNote(schList, wo, strContractNos, strCustomerShortNames, allocateFactory, weavingTypeNotMap, isSpunyarnOrIsControl, now, hasSpclContract);
                        }
                        else
                        {
                            CreateCommonProcessNote(schList, wo, strContractNos, strCustomerShortNames, allocateFactory, weavingTypeNotMap, isSpunyarnOrIsControl, now, hasSpclContract);
                        }

                        //修改工单主表，增加产品发运地区
                        var boolisMega = false;
                        var boolisAustralia = false;
                        // Sale orders linked through the work order's rows decide the region
                        // flags; both flags are rewritten each time, so a work order without
                        // matching countries gets false for both.
                        var lstPlan = Query<SaleOrder>().LeftJoin<SchedulingBase>((x, y) => x.Code == y.ContractNo).Where<SchedulingBase>((x, y) => y.WorkOrderId == sch.Key).ToList();
                        if (lstPlan.Where(p => p.Customer.Country.Contains("美国") || p.Customer.Country.Contains("加拿大")).Count() > 0)
                            boolisMega = true;
                        if (lstPlan.Where(p => p.Customer.Country.Contains("澳大利亚")).Count() > 0)
                            boolisAustralia = true;
                        DB.Update<WorkOrder>().Where(p=>p.Id== sch.Key).Set(p=>p.IsMega, boolisMega).Set(p=>p.IsAustralia,boolisAustralia).Execute();

                        // Counted only after the note builder and the flag update both finish
                        // without an exception.
                        successcount++;
                    }
                    catch (System.Exception ex)
                    {
                        msg += ex.Message;
                    }
                }
            }    
            return successcount;
        }

        /// <summary>
        /// Returns true when a silk note row already exists for the work order, and in that case
        /// also sets the work order's created flag so later runs stop selecting it.
        /// </summary>
        private bool CheckSilkProNoteCreate(double woId)
        {
            var isCreatedNote = Query<SilkWOProdNote>().Where(p => p.WorkOrderId == woId).Count() > 0;
            if (isCreatedNote)
                DB.Update<WorkOrder>().Set(p => p.IsCreatedNote, YesNo.Yes).Where(p => p.Id == woId).Execute();
            return isCreatedNote;

        }
        /// <summary>
        /// 生成网丝批次
        /// </summary>
        public virtual void CreateMeshProcessNote(EntityList<SchedulingBase> schedulingList, WorkOrder workOrder, string contractNoJoinStr, string customerShortNameJoinStr, Enterprise allocateFactory, string weavingTypeNotMap,Process meshProcess, DateTime now,SpclContractEnum hasSpclContract)
        {
            // Note numbers come from the controller resolved from the service container rather
            // than from this instance.
            var prodProdNoteController = AppRuntime.Service.Resolve<ProductionNoteController>();
            var prodNote = new ProductionNote();
            prodNote.ProductionType = ProductionType.Normal;
            prodNote.IsMesh = YesNo.Yes;
            prodNote.ProcessId = meshProcess.Id;
            prodNote.LoadingRelTag = true;
            prodNote.IsInventory = false;

            // The machine comes from the first row with a non-empty machine name; with none,
            // MachineId is left unset.
            var sch = schedulingList.Where(p => p.Machine != null && p.Machine != "").FirstOrDefault();
            if (sch != null)
            {
                prodNote.MachineId = sch.WipResourceId;
            }

            // A missing item stops this work order, and the caller records the message in msg.
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(workOrder.ProductId);
            if (item == null)
            {
                throw new ValidationException("工单号{1}不存在Id[{0}]的物料。".L10nFormat(workOrder.ProductId, workOrder.No));
            }


            //批次基本信息
            prodNote.NoteType = ProdNoteType.Silk;

            prodNote.State = ProdNoteState.New;
            prodNote.PreItemState = PrepareItemState.Wait;

            // A new note starts with zero stock, finish, pass and NG quantities, and both planned
            // and to-be-produced quantities equal the work order's plan.
            prodNote.StockQty = 0;
            prodNote.FinishQty = 0;
            prodNote.PassQty = 0;
            prodNote.NgQty = 0;
            prodNote.ContractNo = workOrder.SaleOrderNo;
            prodNote.Qty = workOrder.PlanQty;

            //暂估生产量
            prodNote.ToBeProduceQty = workOrder.PlanQty;
            prodNote.ReleaserId = null;
            prodNote.ReleaseDate = null;
            prodNote.PlanBeginDate = workOrder.PlanBeginDate;
            prodNote.PlanEndDate = workOrder.PlanEndDate;
            var unitId = item.UnitId;
            // The unit is required because UnitId on the note is not nullable; a missing unit
            // stops this work order.
            if (null == unitId)
            {
                throw new ValidationException("物料[{0}]没有维护单位".L10nFormat(item.Code));
            }
            prodNote.UnitId = (double)unitId;
            prodNote.Color = item.Color;

            // A null IsSample counts as not a sample.
            if (item.IsSample != null && (bool)item.IsSample)
            {
                //如果是样单？
                prodNote.IsSampleOrderNew = YesNo.Yes;
            }
            else
            {
                prodNote.IsSampleOrderNew = YesNo.No;
            }

            decimal tmpDecimal = 0;
            // The weight is set only when the text parses as a decimal; empty or non-numeric text
            // leaves SilkWeight untouched.
            if (!item.MedianGramWeight.IsNullOrEmpty())
            {
                if (decimal.TryParse(item.MedianGramWeight, out tmpDecimal))
                {
                    prodNote.SilkWeight = tmpDecimal;
                }
            }

            //Strand 衡量制品重量的单元.

            prodNote.Strand = item.RootQty;
            prodNote.ContractReview = YesNo.No;
            //如果工单建立的时候外部销售订单信息不为空，表示通过销售订单转入，这时头表更新评审通过
            if (!workOrder.SaleOrderNo.IsNullOrEmpty())
            {
                // Review is marked passed only when a special contract with the work order's sale
                // order number exists.
                var specialContracts = Query<SpecialContract>().Where(p => p.ContractNo == workOrder.SaleOrderNo).FirstOrDefault();

                if (specialContracts != null)
                {
                    prodNote.ContractReview = YesNo.Yes;
                }

            }

            prodNote.HasSpclContract = hasSpclContract;

            // Replaces the value set from the sale order number with the joined contract numbers
            // of the work order's rows, which is null when there are none.
            prodNote.ContractNo = contractNoJoinStr;
            prodNote.CustShortName = customerShortNameJoinStr;
            prodNote.AllocateFactoryId = allocateFactory?.Id;
            prodNote.WeavingTypeNotMap = weavingTypeNotMap;

            // Machine color masterbatch and demand factory are copied only for this inventory
            // organization, taken from the same row that supplied the machine.
            if (AppRuntime.InvOrg == 1010)
            { 
                //流程工序信息 #公共属性#
                prodNote.ColorMasterBatch = sch?.ColorMaster;

                //批次头直接放一个，这个函数已经对机台色母进行了分组，可不必遍历全部
                prodNote.DemandFactory = sch?.ReqFactory?.Name;
            }

            // Ids are generated before saving so the link row can reference the note's id inside
            // the same transaction.
            prodNote.GenerateId();
            prodNote.PersistenceStatus = PersistenceStatus.New;
            var silkPN = new SilkWOProdNote();
            silkPN.GenerateId();
            // The index column is given the same value as the link row's id.
            silkPN.INDEX_ = silkPN.Id;
            silkPN.PersistenceStatus = PersistenceStatus.New;
            silkPN.WorkOrderId = workOrder.Id;
            silkPN.ProductionNoteId = prodNote.Id;

            // The note number is taken before the transaction opens.
            prodNote.No = prodProdNoteController.GetProductionNoteNo();
            // The note, its link to the work order, and the created flag are saved together; if
            // anything throws before Complete, none of the three changes is committed.
            using (var scope = DbAccesserFactory.TransactionScope(BarcodeEntityDataProvider.ConnectionStringName))
            {
                // 保存批次
                RepositoryFactory.Save(prodNote);
                RepositoryFactory.Save(silkPN);
                DB.Update<WorkOrder>().Set(p => p.IsCreatedNote, YesNo.Yes).Where(p => p.Id == workOrder.Id).Execute();
                scope.Complete();
            }
        }

       
    }
}
