/*
 * Releases silk production notes to the floor and withdraws them. SendSilkProductionNote runs
 * every check first, then changes the note in memory. For spinning or winding processes it also
 * builds a fixture demand from spin-plate data. It then flags the work order by the country of the
 * linked sale orders and writes everything in one MES transaction, together with dispatch tasks,
 * machine binding, a material stock plan and the work order state. CancelSendSilkProductionNote
 * only puts the note back to ToBeSend. CreateDeductFeedRecord builds unsaved feed records from the
 * work order BOM and the category feed rules.
 */
using SaleOrder = CYVIVO.SO.SaleOrders.SaleOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Tech.Processs;
using System.Data;
using CYVIVO.Fixtures.FixtureDemands;
using CYVIVO.Fixtures.Enums;
using CYVIVO.Fixtures;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.SO.SaleOrders;
using CYVIVO.MES.ItemCateFeedRules;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.LES;
using CYVIVO.MES.ProductionScheduling;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.WMS.Shipment.Shipment.SaleOutSO;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        public virtual void SendSilkProductionNote(double id)
        {
            // The note is loaded with its view properties because later steps read
            // productionNote.Process, Machine and No from this instance.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).LoadWithViewProperty()
                .FirstOrDefault();
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));
            if (productionNote.State != ProdNoteState.ToBeSend)
                throw new ValidationException("生产通知单[{0}]是[{0}]状态，不是[{1}]状态".L10nFormat(productionNote.State.ToLabel(), ProdNoteState.ToBeSend.ToLabel()));
            if (productionNote.MachineId == null)
                throw new ValidationException("生产通知单[{0}]下发失败：机台号必填，不能为空".L10nFormat(id));

            // The link row is the only route from the note to its work order; workOrderId, the
            // fixture demand fields and the raw-silk summary all come from it.
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == id).LoadWithViewProperty()
                .FirstOrDefault();
            if (silkWOProdNote == null)
                throw new ValidationException("没有找到生产通知单[{0}]与工单的对应关系".L10nFormat(productionNote.No));
            if (productionNote.Process == null)
                throw new ValidationException("生产通知单[{0}]没有关联工序".L10nFormat(productionNote.No));
            //校验 (当工艺关联的需要工艺卡时,需要先上传工艺参数信息)
            if (productionNote.Process?.NeedStCraftCard == YesNo.Yes)
            {
                // Craft parameters are required only when the process needs a craft card; an empty
                // list blocks the release before anything is changed.
                var mPList = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductBatchCraftList(productionNote.Id);
                if (mPList.Count == 0)
                {
                    throw new ValidationException("生产通知单[{0}]没有[工艺参数信息]，请先保存[工艺参数信息]后再下发通知单".L10nFormat(productionNote.No));
                }

            }
            // The work order id is captured once and reused for the sale order lookup, the
            // dispatch tasks, both work order updates and the summary.
            double workOrderId = silkWOProdNote.WorkOrderId;
            // These fields change only in memory here; if a spin-plate check below throws, nothing
            // has been saved yet.
            productionNote.State = ProdNoteState.Sended;
            productionNote.ReleaserId = AppRuntime.IdentityId;
            productionNote.ReleaseDate = DateTime.Now;

            //若生产通知单关联的工序为纺丝工序/绕丝工序，且没有生成过工治具需求清单（只要存在则判断有生成），则自动生成工治具需求清单
            FixtureDemand fixtureDemand = null;
            // Both spinning and winding need spin-plate data, but a fixture demand is built only
            // when no FixtureDemand already points at this note. A send after a cancel therefore
            // reuses the earlier demand instead of creating another.
            if (productionNote.Process.PrimaryName == ProcessNameEnum.纺丝工序|| productionNote.Process.PrimaryName == ProcessNameEnum.绕丝工序)
            {
                var productSpinPlates = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductSpinPlateList(productionNote.Id);
                //需判断是否有   喷丝板信息  若没有   则不允许下发此生产通知单
                if (productSpinPlates.Count == 0)
                    throw new ValidationException("生产通知单[{0}]没有[喷丝板信息]，请先保存[喷丝板信息]后再下发通知单".L10nFormat(productionNote.No));

                var isAny = Query<FixtureDemand>().Where(p => p.ProdNoteId == productionNote.Id).Count() > 0;
                if (!isAny)
                {
                    fixtureDemand = new FixtureDemand();
                    //取单据号
                    fixtureDemand.No = AppRuntime.Service.Resolve<Core.Common.Controllers.CommonController>().GetNo<FixtureDemand>("工治具需求清单单号".L10N());
                    // If the machine has no workshop, GetValueOrDefault stores 0 rather than
                    // throwing.
                    fixtureDemand.WorkShopId = silkWOProdNote.ProductionNote.Machine.WorkShopId.GetValueOrDefault();
                    // MachineId was checked for null at the top of the method, so .Value does not
                    // throw here.
                    fixtureDemand.ResourceId = silkWOProdNote.ProductionNote.MachineId.Value;
                    fixtureDemand.WorkOrderId = silkWOProdNote.WorkOrderId;
                    fixtureDemand.ProcessId = silkWOProdNote.ProductionNote.ProcessId;
                    fixtureDemand.ProdNoteId = silkWOProdNote.ProductionNote.Id;
                    fixtureDemand.ProdNoteNo = silkWOProdNote.ProductionNote.No;
                    fixtureDemand.DemandState = DemandState.ToBeSend; //需求状态：待下发//默认为 待下发
                    fixtureDemand.ReceiveState = ReceiveState.ToBeHandle;//领用状态：待处理//默认为 待处理
                    fixtureDemand.Billsource = Fixtures.Enums.BillSource.MESMachineBuildOrder;//来源单据编码：MES机台生产下单里面生成的单
                    fixtureDemand.DemandTime = Repository<FixtureDemand>().GetDbTime(); //需求时间 需要自动默认为当前时间

                    //需求明细 取喷丝板信息的数据
                    foreach (var item in productSpinPlates)
                    {
                        if (!item.FixtureEncodeId.HasValue || item.FixtureEncodeId <= 0)
                            throw new ValidationException("喷丝板编码不能为空".L10nFormat(productionNote.No));

                        var fixtureDemandDetail = new FixtureDemandDetail();
                        fixtureDemandDetail.FixtureEncodeId = item.FixtureEncodeId.Value;
                        fixtureDemandDetail.FixtureModelId = item.FixtureEncode?.FixtureModelId ;
                        fixtureDemandDetail.FixtureTypeId = item.FixtureEncode?.FixtureModel?.FixtureTypeId;
                        fixtureDemandDetail.DemandQty = 1;
                        fixtureDemandDetail.UnloadQty = 0;
                        fixtureDemandDetail.MachineId = productionNote.MachineId;
                        fixtureDemand.DetailList.Add(fixtureDemandDetail);
                    }
                }

            }
            bool isMega = false;
            bool isAustralia = false;
            // Sale orders are matched to scheduling rows by Code = ContractNo, and only rows
            // scheduled for this work order count.
            var saleOrders = Query<SaleOrder>()
                .LeftJoin<SchedulingBase>((x, y) => x.Code == y.ContractNo)
                .Where<SchedulingBase>((x, y) => y.WorkOrderId == workOrderId).ToList();
            // A sale order's customer country counts if it contains the United States or Canada
            // text. Both flags can be true at once, and with no matching sale orders both stay
            // false and are still written below.
            if (saleOrders.Where(p=>p.Customer.Country.Contains("美国") || p.Customer.Country.Contains("加拿大") ).Count() > 0)
                isMega = true;
            if (saleOrders.Where(p => p.Customer.Country.Contains("澳大利亚")).Count() > 0)
                isAustralia = true;

            // The saves, the dispatch-task calls, the work order updates and the stock plan all
            // run inside this scope. Complete is reached only when every step before it has
            // succeeded.
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //保存工治具需求清单
                if (fixtureDemand != null)
                {
                    // The demand is saved first so that its generated No can be stored on the note
                    // in the same save.
                    Repository<FixtureDemand>().Save(fixtureDemand);
                    productionNote.FixtureDemandNo = fixtureDemand.No;
                }
                Repository<ProductionNote>().Save(productionNote);

                // Dispatch tasks are generated here, before the work order changes, and
                // UpdateDispatchTask further down relies on them existing for this work order.
                AppRuntime.Service.Resolve<IGenerateDispatchTask>().GenerateDispatchTask(workOrderId);   // 生成工单dispatchTask表
                // Machine, workshop and the two country flags are written straight to the silk
                // work order row without loading the entity.
                DB.Update<SilkWorkOrder>()
                    .Set(p => p.ResourceId, productionNote.MachineId)  // 绑定机台
                    .Set(p => p.WorkShopId, productionNote.Machine?.WorkShopId) // 绑定车间
                    .Set(p => p.IsMega, isMega)
                    .Set(p => p.IsAustralia, isAustralia)
                    .Where(p => p.Id == workOrderId)
                    .Execute();

                AppRuntime.Service.Resolve<MaterialStockPlanController>().CreateMaterialStockPlan(silkWOProdNote);
                var workOrder = Query<MES.WorkOrders.WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault();
                // Only a work order still in PROD_CREATED moves to PROD_RELEASED, and its previous
                // state is kept in OldState. Work orders in any other state are left as they are,
                // so a second release does not overwrite OldState.
                if (workOrder != null && workOrder.State == CYVIVO.Core.WorkOrders.WorkOrderState.PROD_CREATED)
                {
                    DB.Update<CYVIVO.MES.WorkOrders.WorkOrder>()
                        .Set(p => p.OldState, workOrder.State)  //把WorkOrder当前的 State 记录到 OldState字段
                        .Set(p => p.State, CYVIVO.Core.WorkOrders.WorkOrderState.PROD_RELEASED) // WorkOrder的 State字段 赋值为 生产下达
                        .Where(p => p.Id == workOrderId)
                        .Execute();
                }
                // The process id tells the dispatch-task update which step of the work order has
                // just been released.
                AppRuntime.Service.Resolve<IGenerateDispatchTask>().UpdateDispatchTask(workOrderId, productionNote.Process.Id);   // 修改工单dispatchTask表
                tran.Complete();
            }
            //纺丝工序下发后生成毛丝生产记录
            if (productionNote.Process.PrimaryName == ProcessNameEnum.纺丝工序)
            {
                // The raw-silk summary is written after the transaction has committed. If it
                // fails, the note stays Sended and the work order keeps its new state.
                AppRuntime.Service.Resolve<GrassSilkSummaryController>().SaveGrassSilkSummary(workOrderId, silkWOProdNote.WorkOrder.ProductId, productionNote.MachineId.Value);
            }
        }

        /// <summary>
        /// 创建生产扣料记录
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="productionNoteId"></param>
        private EntityList<ProductFeedRecord> CreateDeductFeedRecord(double workOrderId, double productionNoteId)
        {
            // The returned records are not saved here. The result is empty when no BOM item has a
            // category or no feed rule matches those categories.
            var result = new EntityList<ProductFeedRecord>();
            var feedRecordList = Query<ProductFeedRecord>().Where(p => p.WorkOrderId == workOrderId && p.ProductionNoteId == productionNoteId).ToList();

            // Only BOM lines with a positive RequireQty can produce a record, because that
            // quantity becomes NeedQty.
            var workOrderBomList = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId && p.RequireQty > 0).ToList();
            var itemIdList = workOrderBomList.Select(p => p.ItemId).Distinct().ToList();
            var itemCategoryList = AppRuntime.Service.Resolve<ItemController>().GetItemCategoryRelations(itemIdList);

            if (itemCategoryList.Count == 0)
                return result;

            var cateIdList = itemCategoryList.Select(p => p.ItemCategoryId).ToList();
            // ToDictionary needs one category relation per item, and a duplicate ItemId throws. A
            // missing category id maps to 0.
            var itemCategoryDic = itemCategoryList.ToDictionary(p => p.ItemId, p => p.ItemCategoryId ?? 0);
            
            var feedRuleList = Query<ItemCateFeedRule>().Where(p => cateIdList.Contains(p.SmallCategoryId)).ToList();

            if (feedRuleList.Count == 0)
                return result;

            var feedRuleSmallCateIdList = feedRuleList.Select(p => p.SmallCategoryId).ToList();

            // contractNo stays null when the work order is not found or has no sale order number.
            var contractNo = Query<WorkOrder>().Where(p => p.Id == workOrderId).Select(p => p.SaleOrderNo).FirstOrDefault()?.SaleOrderNo;

            double tempCateId = 0;
            foreach (var bom in workOrderBomList)
            {
                // BOM items without a category relation, or whose category has no feed rule, are
                // skipped.
                if (!itemCategoryDic.TryGetValue(bom.ItemId, out tempCateId))
                    continue;

                if (!feedRuleSmallCateIdList.Contains(tempCateId))
                    continue;

                var feedRuleItems = feedRuleList.Where(p => p.SmallCategoryId == tempCateId).ToList();
                // Rules without a deduction method are ignored. Each distinct method gives at most
                // one record per BOM line, so two rules with DataAcquisition still yield a single
                // record.
                foreach (var feedRuleGroup in feedRuleItems.Where(p => p.MaterialDeduction != null).GroupBy(p => p.MaterialDeduction))
                {
                    // Any deduction method not matched below keeps ReverseDeduction as its data
                    // source.
                    DataSourceEnum dataSource = DataSourceEnum.ReverseDeduction;
                    if(feedRuleGroup.Key == MaterialDeductionEnum.DataAcquisition)
                        dataSource = DataSourceEnum.EquDataAcquisition;
                    else if (feedRuleGroup.Key == MaterialDeductionEnum.SystemCalculation)
                        dataSource = DataSourceEnum.SystemCalculation;
                    else if (feedRuleGroup.Key == MaterialDeductionEnum.LoadingCollection)
                        dataSource = DataSourceEnum.LoadingCollection;

                    // Records already stored for this note with the same component and data source
                    // are skipped, so running again does not duplicate them. Records added to
                    // result in this run are not checked, so two BOM lines for one item each add a
                    // record.
                    var isExists = feedRecordList.FirstOrDefault(p => p.ComponentId == bom.ItemId && p.DataSource == dataSource);
                    if (isExists != null)
                        continue;

                    result.Add(new ProductFeedRecord
                    {
                        ContractNo = contractNo,
                        CheckState = CheckStateEnum.WaitCheck,
                        ComponentId = bom.ItemId,
                        DataSource = dataSource,
                        NeedQty = bom.RequireQty,
                        ProductionNoteId = productionNoteId,
                        WorkOrderId = workOrderId,
                        PostingDate = DateTime.Now
                    });
                }

            }

            return result;
        }

        /// <summary>
        /// Withdrawing only resets the note's state, releaser and release date. The fixture demand,
        /// dispatch tasks, machine binding and work order state set during sending are left
        /// untouched.
        /// </summary>
        public virtual void CancelSendSilkProductionNote(double id)
        {
            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).LoadWithViewProperty().FirstOrDefault();
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));
            if (productionNote.State != ProdNoteState.Sended)
                throw new ValidationException("生产通知单[{0}]是[{0}]状态，不是[{1}]状态".L10nFormat(productionNote.State.ToLabel(), ProdNoteState.Sended.ToLabel()));
            if (productionNote.Process == null)
                throw new ValidationException("生产通知单[{0}]没有关联工序".L10nFormat(id));
            // ReleaserId and ReleaseDate are cleared so that the next send stamps them again.
            productionNote.State = ProdNoteState.ToBeSend;
            productionNote.ReleaserId = null;
            productionNote.ReleaseDate = null;
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {   
                Repository<ProductionNote>().Save(productionNote);  // 撤回生产通知单的状态
                tran.Complete();
            }
        }
    }
}
