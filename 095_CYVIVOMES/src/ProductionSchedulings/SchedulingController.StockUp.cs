/*
 * Builds and maintains derived schedulings (SchedulingBase) for the twisting, KDK, masterbatch and
 * color masterbatch stages, as part of SchedulingController. CalculateOnhand splits each item's
 * stock-up quantity into chunks of its BreakingCapacity. It then either generates schedulings from
 * the item infos or builds product packages for the selected orders. CreateOnhandStock clones a
 * source scheduling once per GenerateSchedulingData entry, flags the source rows and writes
 * AssociatedPlan links for each clone. GenerateKDKScheduling moves pre-planned schedulings into
 * the KDK process, and GetAssociatedByScheduling recursively follows TwistingNo and contract links
 * to gather related plans. SearchByCriteria pages Grounding schedulings and derives read-only and
 * progress fields, and OrderEntryReprocessing re-codes a raw material lot, shifts it to a backup
 * route operation and records a defect.
 */
using CYVIVO.Common;
using CYVIVO.CSRM.Resources;
using CYVIVO.Defects.Reasons;
using CYVIVO.MES.Domain.Wip.MaterialLots;
using CYVIVO.MES.ProductionSchedulings.Resources;
using CYVIVO.OrderEntries.Batchs;
using CYVIVO.Packages.Packages;
using CYVIVO.Rfids.RfidLabelModels.Criteria;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Products;
using CYVIVO.Tech.Routes;
using CYVIVO.Tech.Routes.LesCriteria;
using CYVIVO.Tech.Routes.SearchCriteria;
using CYVIVO.WorkOrderReports.Operations;
using CYVIVO.MES.Domain.Wip.MaterialLots;
using CYVIVO.Defects.Reasons;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CYVIVO.EventMessages;
using CYVIVO.Tech.Materials;
using CYVIVO.Tech.Routes;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionScheduling;
using CYVIVO.Rbac.Query;
using CYVIVO.Warehouses;
using Process = CYVIVO.Tech.Processs.Process;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排程controller
    /// </summary>
    public partial class SchedulingController : DomainController
    {
        #region 汇总统计-主帐&副帐
        /// <summary>
        /// 创建备库
        /// </summary>
        /// <param name="list"></param>
        /// <param name="generateList"></param>
        /// <param name="schedulingProcess"></param>
        public void CreateOnhandStock(EntityList<SchedulingBase> list, List<GenerateSchedulingData> generateList,
        SchedulingProcess schedulingProcess)
        {

            // These ids are the source rows that the bulk updates below mark. The order number
            // comes from the first row and is passed to CreateAssociatedPlan for every new
            // scheduling, so the list is expected to hold at least one row.
            List<double> schedulingIds = list.Select(p => p.Id).ToList();
            var orderNo = list.FirstOrDefault().OrderNo;

            #region 创建新的备库排程
            // Loaded once outside the loop and reused to resolve the MES process of each new
            // scheduling.
            Dictionary<string, Process> processDic = GetProcessByProcessEnum();
            generateList.ForEach(g =>
            {
                // One new scheduling is built and saved per GenerateSchedulingData entry. The
                // entry g supplies the quantity, the target item and, for masterbatch kinds, the
                // product ids that select its source rows.
                SchedulingBase sch = new SchedulingBase();

                // Clone copies the first source row, and the number and id are assigned
                // afterwards, so the copied values are replaced rather than kept.
                sch.Clone(list.FirstOrDefault());

                sch.No = GetSchedulingCode();

                sch.GenerateId();

                sch.Process = schedulingProcess;
                sch.OrderLocked = false;
                sch.MesProcess = GetProcessBySchedulingProcess(schedulingProcess, processDic);
                // The assignments that follow reset what Clone copied from the source order. Plan
                // dates, order number, work order, SAP and contract data are cleared, and the new
                // row starts as NotReleased with Source set to Create.
                sch.Qty = g.Qty;
                sch.StartPlanDate = null;
                sch.EndPlanDate = null;
                sch.OrderNo = "";
                sch.WorkOrderId = null;
                sch.PreparationDate = DateTime.Now;
                sch.Creator = AppRuntime.Identity.Name;
                sch.SapOrderType = "";
                sch.SapOrderTypeDes = "";
                sch.ContractNo = "";
                sch.ContractLineNo = "";
                sch.ReleaseFactoryDate = null;
                sch.ItemId = g.ItemId;
                sch.BillState = BillState.NotReleased;
                sch.Source = SourceType.Create;
                sch.IsSample = null;

                // Twisting schedulings clear machine and resource and take their on-hand type from
                // the source rows. The other processes only set a flag on the source rows.
                if (schedulingProcess == SchedulingProcess.Twisting)
                {
                    sch.Machine = "";
                    sch.WipResourceId = null;

                    var OnhandType = "";
                    var OnhandRemark = "";
                    // Source rows whose twisting item matches this entry are searched for the "申购"
                    // type first. Only when none match is "备库" tried, so "申购" wins when both
                    // appear. Distinct remarks are joined with ";", e.g. remarks A, A, B give
                    // "A;B". With no match at all, both fields stay empty.
                    var TwistingItems = list.Where(p => p.TwistingItemId == g.ItemId && p.OnhandType.Contains("申购"))
                               .ToList();

                    if (TwistingItems != null && TwistingItems.Count > 0)
                    {
                        OnhandType = "申购";
                        var remarks = TwistingItems.Select(p => p.OnhandRemark).Distinct().ToList();
                        OnhandRemark = string.Join(";", remarks);
                    }
                    else
                    {
                        var TwistingItems2 = list.Where(p => p.TwistingItemId == g.ItemId && p.OnhandType.Contains("备库"))
                               .ToList();
                        if (TwistingItems2 != null && TwistingItems2.Count > 0)
                        {
                            OnhandType = "备库";
                            var remarks = TwistingItems2.Select(p => p.OnhandRemark).Distinct().ToList();
                            OnhandRemark = string.Join(";", remarks);
                        }
                    }

                    // After type and remark are copied, the source rows with this twisting item
                    // are stamped with the new No as TwistingNo and with IsTwisting.
                    // GetDataByTwistingNo and GetDataByRelation follow this link later, so the
                    // update must run after the number is assigned.
                    sch.OnhandType = OnhandType;
                    sch.OnhandRemark = OnhandRemark;

                    //排程单内绞线关联创建的排程单
                    DB.Update<SchedulingBase>().Set(p => p.TwistingNo, sch.No).Set(p => p.IsTwisting, true).Where(p => schedulingIds.Contains(p.Id) && p.TwistingItemId == g.ItemId).Execute();
                }
                else
                {
                    // For the other processes, the matching flag is set on every source row. This
                    // update runs once per entry, with the same ids and flag each time.
                    IEntityUpdate<SchedulingBase> update = DB.Update<SchedulingBase>();

                    //整理段
                    if (schedulingProcess == SchedulingProcess.KDK)
                        update.Set(p => p.IsKdkscheduling, true);
                    //硅母
                    if (schedulingProcess == SchedulingProcess.Masterbatch)
                        update.Set(p => p.IsMasterbatch, true);
                    //色母
                    if (schedulingProcess == SchedulingProcess.ColorMasterbatch)
                        update.Set(p => p.IsColorMasterbatch, true);

                    update.Where(p => schedulingIds.Contains(p.Id)).Execute();
                }

                //整理段
                sch.IsKdkscheduling = schedulingProcess == SchedulingProcess.KDK ? true : false;
                //硅母
                sch.IsMasterbatch = schedulingProcess == SchedulingProcess.Masterbatch ? true : false;
                //色母
                sch.IsColorMasterbatch = schedulingProcess == SchedulingProcess.ColorMasterbatch ? true : false;
                //绞线
                sch.IsTwisting = schedulingProcess == SchedulingProcess.Twisting ? true : false;

                // Filled by CreateAssociatedPlan and inserted as one batch before the scheduling
                // itself is saved.
                EntityList<AssociatedPlan> associatedPlans = new EntityList<AssociatedPlan>();

                // 创建发次和相关计划
                if (schedulingProcess == SchedulingProcess.Masterbatch || schedulingProcess == SchedulingProcess.ColorMasterbatch)
                {
                    // Masterbatch kinds clear machine and resource. They link only the source rows
                    // whose ItemId is in g.ProductIds, passing false as the last argument.
                    sch.Machine = "";
                    sch.WipResourceId = null;

                    var details = list.Where(t => g.ProductIds.Contains(t.ItemId)).AsEntityList();
                    CreateAssociatedPlan(details, associatedPlans, orderNo, sch, false);
                }
                else
                {
                    // Every other process links all source rows and passes true where the
                    // masterbatch branch passes false.
                    CreateAssociatedPlan(list, associatedPlans, orderNo, sch, true);
                }

                //更新排程单单据类型
                if (schedulingProcess == SchedulingProcess.Twisting || //绞线
                        schedulingProcess == SchedulingProcess.KDK) // 整理段
                {
                    // Twisting and KDK get ZP03 and masterbatch kinds get ZP06. Any other process
                    // keeps the type that Clone copied.
                    sch.SchedulingType = SapOrderType.ZP03;
                }
                if (schedulingProcess == SchedulingProcess.Masterbatch || //硅母
                    schedulingProcess == SchedulingProcess.ColorMasterbatch) //色母
                {
                    sch.SchedulingType = SapOrderType.ZP06;
                }

                //批量插入
                RepositoryFactory.BatchInsert<AssociatedPlan>(associatedPlans);

                // Plans are inserted before the scheduling row is saved, and both writes happen
                // once per entry inside the loop.
                RepositoryFactory.Save(sch);
            });
            #endregion
        }

        /// <summary>
        /// 根据用户对讼产品和累积统计结果，拆解批量更新排程单的上游量
        /// 思路：在范围内 0 ( Qty-産出) Qty
        /// </summary>
        /// <param name="schedulingIds"></param>
        /// <param name="onhandStockDatas"></param>
        public List<GenerateSchedulingData> BatchSaveStockData(List<double> schedulingIds,
        List<GenerateSchedulingData> onhandStockDatas)
        {
            // Null or empty ids return an empty list without touching the database.
            var generatedSchedulingDatas = new List<GenerateSchedulingData>();

            if (schedulingIds == null || schedulingIds.Count == 0)
                return generatedSchedulingDatas;

            //底下库存排程数量
            var downOnhandDatas = batchUpdateDownData(schedulingIds, onhandStockDatas, ref generatedSchedulingDatas);

            //上游在生码黑本次完成量
            foreach (var id in schedulingIds)
            {
                // batchUpdateDownData fills generatedSchedulingDatas through ref and returns
                // per-product quantities. Each listed scheduling is reloaded. When a returned
                // entry's ProductId equals the scheduling's ItemId, that Qty becomes its
                // CommittedWaterSilkAmount. Only the first matching entry counts, and schedulings
                // without a match are left unchanged.
                var sch = DB.Query<SchedulingBase>().Where(p => p.Id == id).FirstOrDefault();

                var data = downOnhandDatas.Where(p => p.ProductId == sch.ItemId).FirstOrDefault();

                if (data != null)
                {
                    ((IEntityUpdate)(DB.Update<SchedulingBase>()
                    .Set(p => p.CommittedWaterSilkAmount, data.Qty))
                    .Where(p => p.Id == id))
                    .Execute();
                }
            }

            // Returns what batchUpdateDownData added through ref, not the per-product quantities
            // written above.
            return generatedSchedulingDatas;
        }
        #endregion

        #region 硅母色母备库排程
        /// <summary>
        /// 备库计算 并袋 并批量创建 returnType：0-并入 1-袋排程 2-批量
        /// </summary>
        public string CalculateOnhand(UnifiedMasterbatchCriteria criteria)
        {
            string result = "";
            criteria.ItemExtendInfos.ForEach(p =>
            {
                // Any zero or negative NeedQty rejects the whole request before any scheduling is
                // read.
                if (p.NeedQty <= 0)
                {
                    throw BusinessError.Create("需求量不能小于0,当前需求量 : " + p.NeedQty);
                }
            });

            #region 计算
            // QualifiedQty becomes the open quantity of the item's last schedulings: the sum of
            // Qty minus the converted YieldAmount. Example: Qty 300 with yield "100" and Qty 50
            // with yield "0" give 200 + 50 = 250.
            List<SchedulingBase> lastSchedulings = GetLastSchedulings(criteria.ItemExtendInfos);

            criteria.ItemExtendInfos.ForEach(p =>
            {
                var schedulings = lastSchedulings.Where(t => t.ItemId == p.ItemId).ToList();

                p.QualifiedQty = schedulings.Sum(t => t.Qty - StringExtension.ConvertOrDefault<decimal>(t.YieldAmount));
            });

            //百分比备库
            if (criteria.HaveStockType == 0)
            {
                criteria.ItemExtendInfos.ForEach(p =>
                {
                    //备库比例扣减合格数
                    var qty = (p.NeedQty * (decimal)criteria.StockRatio / 100) - p.QualifiedQty;
                    // In percentage mode the target is NeedQty × StockRatio / 100 minus
                    // QualifiedQty. A negative target produces no entries, while a target of
                    // exactly 0 still goes on to the chunking below.
                    if (qty < 0)
                    {
                        p.GenerateData = new List<GenerateSchedulingData>();
                        return;
                    }

                    //发次大小
                    var unit = p.BreakingCapacity;

                    //先计算除法，然后向下匿整
                    var qq = System.Math.Floor(qty / (decimal)unit);

                    // The target splits into qq full chunks of BreakingCapacity and a remainder
                    // ww. A BreakingCapacity of 0 makes the decimal division above throw. Example:
                    // NeedQty 1000, StockRatio 50 and QualifiedQty 120 give qty 380; with unit 100
                    // that is qq 3 and ww 80.
                    var ww = qty - (qq) * (decimal)unit;

                    // yy is one extra chunk, added only when no full chunk fits. Continuing the
                    // 380/100 example, yy is 0, giving three entries of Qty 100 (FixQty 0) and one
                    // of Qty 80 (FixQty 80). For qty 60 instead, qq is 0 and yy is 100, giving a
                    // single entry of Qty 160 with FixQty 60. For qty 0, the result is a single
                    // entry of Qty 100 with FixQty 0.
                    double yy = qq == 0 ? unit : 0;

                    p.GenerateData = new List<GenerateSchedulingData>();

                    for (int i = 0; i < qq; i++)
                    {
                        p.GenerateData.Add(new GenerateSchedulingData()
                        {
                            Qty = unit + (decimal)yy,
                            ProductId = p.ItemId,
                            ItemId = (double)p.TargetItemId,
                            FixQty = 0,
                            ProductIds = new List<double>() { p.ItemId }
                        });
                    }

                    // The remainder entry is written when something is left over, or when qty is
                    // exactly zero and yy supplies a full chunk. An exact multiple such as 300/100
                    // yields only the three full entries.
                    if (ww > 0 || (ww == 0 && yy > 0))
                        p.GenerateData.Add(new GenerateSchedulingData()
                        {
                            Qty = ww + (decimal)yy,
                            FixQty = ww,
                            ProductId = p.ItemId,
                            ItemId = (double)p.TargetItemId,
                            ProductIds = new List<double>() { p.ItemId }
                        });
                });
            }
            else //按实际备库
            {
                criteria.ItemExtendInfos.ForEach(p =>
                {
                    //备库比例扣减合格数
                    var qty = p.ActualQuantity - p.QualifiedQty;
                    // Actual mode uses ActualQuantity minus QualifiedQty as the target, and the
                    // chunking that follows matches percentage mode. For example, ActualQuantity
                    // 250, QualifiedQty 0 and unit 100 give two entries of 100 and one of 50.
                    if (qty < 0)
                    {
                        p.GenerateData = new List<GenerateSchedulingData>();
                        return;
                    }

                    //发次大小
                    var unit = p.BreakingCapacity;

                    //先计算除法，然后向下匿整
                    var qq = System.Math.Floor(qty / (decimal)unit);
                    var ww = qty - (qq) * (decimal)unit;

                    double yy = qq == 0 ? unit : 0;

                    p.GenerateData = new List<GenerateSchedulingData>();

                    for (int i = 0; i < qq; i++)
                    {
                        p.GenerateData.Add(new GenerateSchedulingData()
                        {
                            Qty = unit + (decimal)yy,
                            ProductId = p.ItemId,
                            ItemId = (double)p.TargetItemId,
                            FixQty = 0,
                            ProductIds = new List<double>() { p.ItemId }
                        });
                    }
                    if (ww > 0 || (ww == 0 && yy > 0))
                        p.GenerateData.Add(new GenerateSchedulingData()
                        {
                            Qty = ww + (decimal)yy,
                            FixQty = ww,
                            ProductId = p.ItemId,
                            ItemId = (double)p.TargetItemId,
                            ProductIds = new List<double>() { p.ItemId }
                        });
                });
            }
            #endregion

            // Every item is marked IsGenerate = 1, whether or not it received entries.
            foreach (var item in criteria.ItemExtendInfos)
            {
                item.IsGenerate = 1;
            }

            // ReturnType 0 or 1 generates schedulings from all item infos under the "Masterbatch"
            // key and then maintains parent links. Any other value skips generation and builds
            // product packages for criteria.OrderIds instead.
            if (criteria.ReturnType == 0 || criteria.ReturnType == 1)
            {
                #region 生成
                var extendInfos = criteria.ItemExtendInfos;

                if (extendInfos != null && extendInfos.Count > 0)
                {
                    EntityList<SchedulingBase> schedulings = GenerateFromExtendInfos(extendInfos, "Masterbatch");

                    #region 维护父子单关系
                    MaintainParentScheduling(schedulings, "Masterbatch");
                    #endregion
                }
                #endregion
            }
            else
            {
                #region 批量
                // Batch item data and scheduling-type associated plans are loaded once for all
                // order ids, then matched per id in memory.
                List<BatchItemInfoData> batchItemInfoDatas = RepositoryFactory.BatchGet<BatchItemInfoData, MesMasterBatch>(
                        criteria.OrderIds, p => p.SourceId, "Id").ToList();

                List<AssociatedPlan> list = GetAssociatedPlans(AssociatedType.Scheduling, criteria.OrderIds.ToList());
                foreach (var item in criteria.OrderIds)
                {
                    // Ids with no loaded batch data are skipped and keep their loaded values.
                    var data = batchItemInfoDatas.FirstOrDefault(t => t.Id == (double)item);
                    if (data != null)
                    {
                        List<string> contractNos = data.ContractNos;
                        List<AssociatedPlan> relatedPlans = list.Where(t => t.AssociatedId == (double)item).ToList();

                        // Combination is the comma-joined OrderNo of the plans tied to this id,
                        // e.g. "A,B".
                        var combination = string.Join(",", relatedPlans.Select(t => t.OrderNo).ToList());

                        //是否展开成包工作单
                        var isUnpack = true;

                        // IsUnpack stays true unless the data has exactly one contract number, or
                        // has no contract numbers and exactly one related plan. Two contracts, or
                        // zero contracts with two plans, keep it true.
                        if (contractNos != null && contractNos.Count > 0)
                        {
                            if (contractNos.Count == 1)
                            {
                                isUnpack = false;
                            }
                        }
                        else if (relatedPlans.Count == 1)
                        {
                            isUnpack = false;
                        }

                        data.Combination = combination;
                        data.IsUnpack = isUnpack;
                    }
                }
                ProductPackageController productPackageController = new ProductPackageController();
                // Packages are created for the whole list in a single call under
                // CategoryResourceType.Master.
                productPackageController.CreateProductPackageByResource(CategoryResourceType.Master, batchItemInfoDatas);
                #endregion
            }

            return result;
        }
        #endregion

        #region 快到库排程
        /// <summary>
        /// 快到库查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public EntityPagingData<SchedulingBase> SearchByCriteria(KDKSchedulingCriteria criteria)
        {
            // Every branch adds the same base criteria, the Grounding process filter, newest-first
            // ordering and paging. A SchedulingType of true also selects the process name as
            // "applyProcess" and passes the process type and a query ProcessCommand as parameters.
            // False and null both build the same plain query.
            EntityQuery query = EntityQuery.Create<SchedulingBase, SchedulingBaseView>();
            SchedulingProcessCriteria schedulingProcessCriteria = new SchedulingProcessCriteria();
            schedulingProcessCriteria.ProcessCode = SchedulingProcessConstant.Grounding;

            if (criteria.SchedulingType != null)
            {
                if ((bool)criteria.SchedulingType)
                {
                    query.AddPropertySelector<Product>(p => new { p.Name, p.Code, p.Description, p.ProportionalData, p.ProductionVersion })
                        .AddPropertySelector<Process>(p => p.Name, "applyProcess");
                    //设置参数
                    query.Parameters.Set(ProcessCommand.Argument_ProcessType, criteria.ProcessType);
                    query.Parameters.Set("SchedulingProcess", "Grounding");
                    //通过command获取工序流程
                    ProcessQueryCommand processQueryCommand = new ProcessQueryCommand();
                    ProcessCommand command = new ProcessCommand(ProcessCommand.ProcessCommandType.Query, processQueryCommand);
                    query.Parameters.Set(ProcessCommand.Argument_ProcessCommand, command);
                    query.AddCriteria<SchedulingBaseCriteria>(criteria);
                    query.AddCriteria<SchedulingProcessCriteria>(schedulingProcessCriteria);
                    query.AddOrderByProperty(p => p.CreateDate, false);

                    query.Parameters.Set(Argument_Page, criteria.Page.ItemIndex);
                    query.Parameters.Set(Argument_PageSize, criteria.Page.PageSize);
                }
                else
                {
                    query.AddPropertySelector<Product>(p => new { p.Name, p.Code, p.Description, p.ProportionalData, p.ProductionVersion });
                    query.AddCriteria<SchedulingBaseCriteria>(criteria);
                    query.AddCriteria<SchedulingProcessCriteria>(schedulingProcessCriteria);
                    query.AddOrderByProperty(p => p.CreateDate, false);

                    query.Parameters.Set(Argument_Page, criteria.Page.ItemIndex);
                    query.Parameters.Set(Argument_PageSize, criteria.Page.PageSize);
                }
            }
            else
            {
                query.AddPropertySelector<Product>(p => new { p.Name, p.Code, p.Description, p.ProportionalData, p.ProductionVersion });
                query.AddCriteria<SchedulingBaseCriteria>(criteria);
                query.AddCriteria<SchedulingProcessCriteria>(schedulingProcessCriteria);
                query.AddOrderByProperty(p => p.CreateDate, false);

                query.Parameters.Set(Argument_Page, criteria.Page.ItemIndex);
                query.Parameters.Set(Argument_PageSize, criteria.Page.PageSize);
            }

            EntityPagingData<SchedulingBase> data = RepositoryFactory.SearchPaging<SchedulingBase>(query);

            Dictionary<string, Process> processDic = GetProcessByProcessEnum();

            // IsReadonly is true when the state is Released, Cancelled, OnlineProduction,
            // Completed or Shipped, or when OrderNo is set. A NotReleased row with an empty
            // OrderNo stays editable.
            data.Data.ToList().ForEach(e =>
           {
               //判断是否只读
               e.IsReadonly = !(e.BillState != BillState.Released && e.BillState != BillState.Cancelled
                && e.BillState != BillState.OnlineProduction && e.BillState != BillState.Completed && e.BillState != BillState.Shipped)
                || e.OrderNo.IsNotEmpty();
               //如果是整理段则计算产量
               if (e.WorkOrder != null && criteria.Process == SchedulingProcess.GrassSilk && e.WorkOrder.PlanQty > 0)
               {
                   // Progress is filled only for the GrassSilk process with a positive PlanQty,
                   // which also keeps the division below from dividing by zero.
                   e.ReportingQty = e.WorkOrder.FinishQty;//已领报
                   e.RemainingQty = e.WorkOrder.PlanQty - e.WorkOrder.FinishQty;//余量
                   // The ratio is rounded to two places before percent formatting. FinishQty 1 of
                   // PlanQty 3 gives 0.33, shown as "33%", and 0.75 shows as "75%".
                   e.Production = Math.Round(e.ReportingQty / e.WorkOrder.PlanQty, 2).ToString("0.##%");//产量
               }
           });
            return data;
        }

        #endregion

        #region 增加手工补充
        /// <summary>
        /// 包装返修
        /// </summary>
        /// <param name="materialNo"></param>
        /// <param name="itemCodeExt1"></param>
        /// <param name="itemCodeExt2"></param>
        /// <param name="comment"></param>
        /// <param name="defectReasonId"></param>
        public void OrderEntryReprocessing(string materialNo, string itemCodeExt1,
            string itemCodeExt2, string comment, double defectReasonId)
        {
            // The current user name is recorded as EmployeeNo on the lot shift.
            var user = AppRuntime.UserName;
            // Both extension codes must equal one of these six values exactly; the comparison is
            // ordinal and case-sensitive.
            var itemIdList = new string[] { "ZS001", "ZS002", "ZS003", "ZS004", "ZS005", "ZS006" };

            RawMaterialLot mesMaterialLot = RepositoryFactory.Get<RawMaterialLot>(w => w.MaterialLotNo.Equals(materialNo));
            DefectReason defectReason = RepositoryFactory.Get<DefectReason>(defectReasonId);

            // The lot is looked up by MaterialLotNo. A missing lot, or an extension code outside
            // the list, throws, and the defect reason is checked only after that.
            if (mesMaterialLot != null && itemIdList.Any(t => t.Equals(itemCodeExt1)) && itemIdList.Any(t => t.Equals(itemCodeExt2)))
            {
                // The new codes and comment are set on the loaded lot, which is later handed to
                // the shift command as CurrentMaterialLot.
                mesMaterialLot.ItemCodeExt1 = itemCodeExt1;
                mesMaterialLot.ItemCodeExt2 = itemCodeExt2;
                mesMaterialLot.Comments = comment;
            }
            else
            {
                throw BusinessError.Create($"{materialNo}-未找到有效的Lot信息！");
            }

            if (defectReason != null)
            {
                WipOperationQueryCommand operationQueryCommand = new WipOperationQueryCommand();
                // The WIP operation query is restricted to process PrimaryName 2 on routes of type
                // Backup.
                ICriteria<Process> processCriteria = DynamicCriteriaFactory.Create("PrimaryName", 2, Operator.Equal, ConditionType.None);
                ICriteria<Route> routeCriteria = DynamicCriteriaFactory.Create("Type", RouteType.Backup, Operator.Equal, ConditionType.None);

                operationQueryCommand.AddCriteria(processCriteria);
                operationQueryCommand.AddCriteria(routeCriteria);
                LotShiftCommand lotShiftCommand = new LotShiftCommand();
                lotShiftCommand.LotNo = materialNo;
                lotShiftCommand.ClosingReason = mesMaterialLot.ClosingReason;
                lotShiftCommand.CurrentMaterialLot = mesMaterialLot;
                lotShiftCommand.CurrentProcess = mesMaterialLot.Process;
                lotShiftCommand.Date = DateTime.Now;
                lotShiftCommand.EmployeeNo = user;
                lotShiftCommand.Factory = mesMaterialLot.Factory;
                lotShiftCommand.MaterialLotNo = mesMaterialLot.MaterialLotNo;

                // Only a non-empty List<WipOperation> result continues, and its first operation
                // becomes both the shift target and the defect operation. Any other result ends
                // the method with no shift, no defect and no error.
                var result = RepositoryFactory.ExecuteProcess(operationQueryCommand);

                if (result != null)
                {
                    if (result is List<WipOperation> wipOperationList && wipOperationList.Count > 0)
                    {
                        lotShiftCommand.FinalWipOperation = wipOperationList[0];
                        RepositoryFactory.ExecuteProcess(lotShiftCommand);
                        DefectRecordCommand command = new DefectRecordCommand();
                        // The lot is shifted before the defect is recorded, and the defect
                        // quantity is the lot's whole PrimaryQuantity.
                        command.Defect = new RawMaterialDefect { Quantity = mesMaterialLot.PrimaryQuantity };
                        command.InstructionTime = DateTime.Now;
                        command.WipOpeartion = wipOperationList[0];
                        command.EmployeeId = AppRuntime.UserName;
                        command.DefectReason = defectReason;
                        RepositoryFactory.ExecuteProcess(command);
                    }
                }
            }
            else
            {
                // A missing defect reason throws, but only after the lot fields above have been
                // changed in memory.
                throw BusinessError.Create(Resource.ErrorForNotFindUserDefectReason);
            }
        }

        #endregion

        #region 快到库排程部分
        /// <summary>
        /// 生成快到库排程
        /// </summary>
        /// <param name="schedulingList"></param>
        public void GenerateKDKScheduling(List<SchedulingBase> schedulingList)
        {
            #region 排程关联计划
            //待创建的排程单的集合
            EntityList<SchedulingBase> schedulingBaseNewSave = new EntityList<SchedulingBase>();

            // 创建发次和相关计划
            EntityList<AssociatedPlan> associatedPlans = new EntityList<AssociatedPlan>();

            // 选中的排程
            List<SchedulingBase> scheduling = new List<SchedulingBase>();

            // 选中的排程Id
            List<double> schedulingIds = new List<double>();

            // Only rows with Source PrePlanning are converted, and the other rows in the input are
            // ignored.
            scheduling = schedulingList.Where(p => p.Source == SourceType.PrePlanning).ToList();


            // With no such rows, schedulingIds stays empty, so the flag update below matches
            // nothing and BatchSave receives an empty list.
            if (scheduling != null && scheduling.Count > 0)
            {
                schedulingIds = scheduling.Select(p => p.Id).Distinct().ToList();
                // The existing plans are loaded before they are deleted below, because their
                // YieldTo becomes the new quantity.
                DB.Query<AssociatedPlan>().Where(p => schedulingIds.Contains(p.AssociatedId)).ToList().ForEach(a => associatedPlans.Add(a));

                foreach (var item in scheduling)
                {
                    // 之前的上游排程的Qty为该物料在已退料生转、生排生码、已退料清空状态下的排程量总和
                    // 现在的Qty为上游的产量
                    var yieldTo = (from a in associatedPlans
                                   where a.AssociatedId == item.Id
                                   select a.YieldTo).FirstOrDefault();
                    // The first plan's YieldTo replaces Qty when present, while a null YieldTo or
                    // no plan keeps the current Qty. Example: Qty 500 with YieldTo 420 becomes
                    // 420.
                    item.Qty = yieldTo ?? item.Qty;

                    // 修改上游排程单的状态为生排生码
                    item.BillState = BillState.OnlineProduction;
                    // Each row moves to OnlineProduction and the KDK process and is queued for the
                    // batch save.
                    item.Process = SchedulingProcess.KDK;

                    schedulingBaseNewSave.Add(item);
                }

                // 清除旧关联
                DB.Delete<AssociatedPlan>().Where(p => schedulingIds.Contains(p.AssociatedId)).Execute();
            }
            #endregion

            #region 维护父子单关系
            // The old links are already deleted once all quantities have been taken.
            // IsKdkscheduling is then set through a direct update on the same ids before the rows
            // are batch-saved.
            DB.Update<SchedulingBase>().Set(p => p.IsKdkscheduling, true)
                .Where(p => schedulingIds.Contains(p.Id)).Execute();

            // save
            RepositoryFactory.BatchSave(schedulingBaseNewSave);
            #endregion
        }
        #endregion

        #region 排程单详情
        /// <summary>
        /// 查询排程单从对象
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public List<AssociatedPlan> GetAssociatedByScheduling(SchedulingBase item)
        {
            // The start id is seeded here. GetDataByRelation appends related ids to the same list,
            // and all plans for those ids come back in one query.
            var scheduIds = new List<double>();

            var scheduKdkIds = new List<double>();

            scheduIds.Add((double)item.Id);
            GetDataByRelation(item, scheduIds, scheduKdkIds);

            var associatedPlans = DB.Query<AssociatedPlan>()
                   .Where(p => scheduIds.Contains(p.AssociatedId))
                   .ToList();
            return associatedPlans;
        }
        /// <summary>
        /// Recursively collects related scheduling ids into scheduIds. contractNos and processCodes
        /// accumulate along a twisting chain. A null list is replaced by a new one that is local to
        /// this call and the calls it makes, so the caller's variable is not changed.
        /// </summary>
        public void GetDataByRelation(SchedulingBase item, List<double> scheduIds, List<double> scheduKdkIds ,List<string> contractNos = null,List<CYVIVO.Core.Processs.Enums.ProcessNameEnum> processCodes=null)
        {
            // An id goes into scheduKdkIds only when no process codes were passed, which is the
            // case for the first call and for each masterbatch call below.
            if ((processCodes ==null ||  processCodes.Count==0 ) )
            {
                scheduKdkIds.Add(item.Id);
            }

            // A contract is recorded only when both ContractNo and ContractLineNo are set, but
            // every visited scheduling adds its process code.
            if (!string.IsNullOrEmpty(item.ContractNo) && !string.IsNullOrEmpty(item.ContractLineNo))
                if (contractNos == null) contractNos = new List<string> { item.ContractNo };
                else contractNos.Add(item.ContractNo);
            if (processCodes == null) processCodes = new List<CYVIVO.Core.Processs.Enums.ProcessNameEnum> { (CYVIVO.Core.Processs.Enums.ProcessNameEnum)item.MesProcess.PrimaryName };
            else processCodes.Add((CYVIVO.Core.Processs.Enums.ProcessNameEnum)item.MesProcess.PrimaryName);
            // The process test is on item, not on p, so when item's process is Wire, Twisting or
            // Jacketing the query returns nothing. Otherwise it finds rows whose TwistingNo equals
            // item.No and whose contract and line match.
            var sch = DB.Query<SchedulingBase>().Where(p => item.MesProcess.PrimaryName != Core.Processs.Enums.ProcessNameEnum.Wire
            && item.MesProcess.PrimaryName != Core.Processs.Enums.ProcessNameEnum.Twisting && item.MesProcess.PrimaryName != Core.Processs.Enums.ProcessNameEnum.Jacketing && p.TwistingNo == item.No
            && p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo).ToList();
            if (sch != null && sch.Count > 0)
            {
                // Followers are kept only if their contract is already in contractNos. A chain
                // that starts at a scheduling without both contract fields therefore never follows
                // twisting links.
                sch.Where(p => contractNos != null && contractNos.Contains(p.ContractNo)).ToList().ForEach(p =>
                {
                    scheduIds.Add(p.Id);
                    GetDataByRelation(p, scheduIds, scheduKdkIds, contractNos, processCodes);
                });
            }
            // Masterbatch schedulings that share the contract and line are added only when item
            // has both fields set. Ids already collected are skipped, and each new one starts a
            // fresh recursion without the contract and process lists.
            var schKdk = DB.Query<SchedulingBase>().Where(p => p.MesProcess.PrimaryName == Core.Processs.Enums.ProcessNameEnum.Masterbatch
            && p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo).ToList();
            if (schKdk != null && schKdk.Count > 0 && !string.IsNullOrEmpty(item.ContractNo) && !string.IsNullOrEmpty(item.ContractLineNo))
            {
                schKdk.ForEach(p =>
                {
                    if (!scheduIds.Contains(p.Id))
                    {
                        scheduIds.Add(p.Id);
                        GetDataByRelation(p, scheduIds, scheduKdkIds);
                    }
                });
            }
        }
        #endregion

        #region 绞线排程单部分
        /// <summary>
        /// Returns the schedulings whose TwistingNo equals the given number, which are the source
        /// rows CreateOnhandStock stamped with a twisting scheduling's No. An unknown number gives
        /// an empty list.
        /// </summary>
        public List<SchedulingBase> GetDataByTwistingNo(string twistingNo)
        {
            var schedulings = DB.Query<SchedulingBase>().Where(n => n.TwistingNo == twistingNo).ToList();
            return schedulings;
        }
        #endregion
    }
}
