/*
 * Builds release plan records from scheduled production tasks in the simulation. GetReleaseTask
 * walks a task's active details in promised-delivery order and turns each one into a
 * ReleasePlanDetail through GetReleasePlanDetailByTaskDetail. That method advances a shared start
 * time by ref, so the details of a task that is not same-mode run back to back on the resource
 * calendar. Each detail then gets the task's panel work order number and its BOM lines merged per
 * item. CalculationTaskReleaseTime repeats the same timing pass but sets no work order number,
 * BOM, plan number or predecessor codes. The remaining helpers group BOM rows, find an unreleased
 * placed predecessor task and copy property values.
 */
namespace CYVIVO.APS.Simulations
{
    using CYVIVO.APS.Common.Facilitys;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.APS.ProcessTechOrders;
    using CYVIVO.APS.Scheduling.PlanTasks;
    using CYVIVO.Core.WorkOrders;
    using CYVIVO.Items;
    using CYVIVO.Resources;
    using CYVIVO.Services;
    using CYVIVO.EventMessages.Release;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// 取生产订单Id对应的工艺路线ID和工艺路线Bom
        /// </summary>
        /// <param name="techOrderBoms"></param>
        /// <returns></returns>
        protected virtual Dictionary<double, Dictionary<double, List<ProcessTechOrderBom>>> GetProcessTechOrderBomDic(List<ProcessTechOrderBom> techOrderBoms)
        {
            // Builds a two-level lookup: production order id, then process tech id. A missing
            // ProcessTechId is grouped under 0. For example, rows (order 5, tech 7), (order 5,
            // tech 7) and (order 5, no tech) give {5: {7: [2 rows], 0: [1 row]}}.
            var dic = techOrderBoms.GroupBy(x => x.ProductOrderId).ToDictionary(x => x.Key, y => y.GroupBy(x => x.ProcessTechId.GetValueOrDefault()).ToDictionary(p1 => p1.Key, p2 => p2.ToList()));
            return dic;
        }

        /// <summary>
        /// 找到没有下料的预排工序
        /// </summary>
        /// <param name="task"></param>
        /// <param name="except"></param>
        /// <returns></returns>
        public virtual ProductionTask GetUnReleasePrepositionTask(ProductionTask task, Dictionary<string, ProductionTask> except)
        {
            // Only predecessors whose status is Placed are considered, in the order the pool
            // returns them.
            foreach (var t in Sim.ProdTaskPool.GetAllPrepositionTasks(task).Where(p => p.Status == TaskPlanStatus.Placed))
            {
                // The except dictionary is keyed by task ID, so tasks the caller already handled
                // are skipped.
                if (except.ContainsKey(t.ID))
                {
                    continue;
                }
                // Returns the first remaining predecessor that has at least one active detail with
                // a process tech item. The method returns null when no predecessor qualifies.
                if (t.ActiveDetails.Any(p => p.ProcessTechItemId > 0))
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// 封装成下料计划数据
        /// </summary>
        /// <param name="task"></param>
        /// <param name="panelCodes"></param>
        /// <returns></returns>
        public virtual ReleasePlanData GetReleaseTask(ProductionTask task, Dictionary<string, string> panelCodes)
        {
            Check.NotNull(task, "task");
            var data = new ReleasePlanData();
            var start = task.StartTime;
            data.PlanTaskId = task.ID;
            data.WipResourceId = task.ResourceID;
            // r stays null when the resource is not in the facility dictionary. WorkShopId then
            // keeps its default, and the per-detail step skips the WorkQty division and the
            // outsource flag.
            Facility r = null;
            if (Sim.DicAllFacility.TryGetValue(task.ResourceID, out r))
                data.WorkShopId = r.WorkShopID;
            // Mould and mould bar ids are copied only when positive, so zero or negative values
            // leave the plan fields at their defaults.
            if (task.MouldId > 0)
                data.MouldId = task.MouldId;
            if (task.MouldBarId > 0)
                data.MouldBarId = task.MouldBarId;
            data.IsSameMode = task.IsSameMode;
            data.PlanNo = task.PlanNo;
            data.CombinedOrderCode = task.CombinedOrderCode;

            // Sorting by promised delivery fixes the run order of the details and decides which
            // detail gets the front or behind setup time.
            var details = task.ActiveDetails.OrderBy(x => x.PromiseDelivery).ToList();
            foreach (var detail in details)
            {
                // start is passed by ref, so each detail's end time becomes the next detail's
                // start time.
                var releasePlanDetail = this.GetReleasePlanDetailByTaskDetail(ref start, detail, details, task, r);
                // The panel code is looked up by task ID, so every detail of the task gets the
                // same PanelWorkOrderNo.
                if (panelCodes.ContainsKey(data.PlanTaskId))
                {
                    releasePlanDetail.PanelWorkOrderNo = panelCodes[data.PlanTaskId];
                }
                // BOM rows are looked up per detail ID and appended only when at least one row
                // exists.
                var boms = Sim.TaskBomPool.GetTaskBomDetails(detail.ID);
                if (boms.IsNotEmpty())
                {
                    var productionTaskBomDetails = GetBomDetailByProductionTaskBomDetail(boms, detail);
                    releasePlanDetail.BomDetails.AddRange(productionTaskBomDetails);
                }
                data.Details.Add(releasePlanDetail);
            }
            return data;
        }

        /// <summary>
        /// 给定任务计划明细项勾选项生成下料计划
        /// </summary>
        /// <param name="toStart">开始时间</param>
        /// <param name="detail">任务计划明细项</param>
        /// <param name="task">任务计划元素</param>
        /// <param name="facility">设备</param>
        /// <param name="details">任务计划明细集合</param>
        /// <returns></returns>
        public virtual ReleasePlanDetail GetReleasePlanDetailByTaskDetail(ref DateTime toStart, ProductionTaskDetail detail, List<ProductionTaskDetail> details, ProductionTask task, Facility facility)
        {
            var prod = new ReleasePlanDetail();
            prod.DetailId = detail.ID;
            prod.ItemId = detail.ItemID;
            if (detail.CustomerId > 0)
                prod.CustomerId = detail.CustomerId;
            prod.ProcessTechOrderCode = detail.ProcessTechOrderCode;
            prod.ProductionOrderCode = detail.ProductOrderCode;
            prod.SaleOrderCode = detail.SaleNo;
            prod.PlanAmount = detail.PlanAmount;
            // The predecessor codes depend only on the task, so every detail of the task gets the
            // same list.
            prod.BeforeProcessTechOrderCodes = GetPrepositionProcessTechOrderCodes(task);
            prod.Proportion = detail.UnitQTY;
            prod.IsMainItem = detail.IsMainItem;
            if (!task.IsSameMode)
            {
                // The duration is split across the facility's parallel work quantity. For example,
                // a raw duration of 120 with WorkQty 2 becomes 60.
                var duration = GetDurationOnFacility(task, detail, task.ResourceID, toStart, false, false, true);
                if (facility != null && facility.WorkQty > 0)
                    duration /= facility.WorkQty;
                // The first detail gets the task's front setup time and the last detail gets its
                // behind setup time. A single detail counts as the first detail, so it gets only
                // the front setup time.
                if (ReferenceEquals(detail, details.First()))
                    duration += task.FrontSetTimeValue;
                else if (ReferenceEquals(detail, details.Last()))
                    duration += task.BehindSetTimeValue;
                // The end time is offset along the resource's calendar instead of plain clock
                // time. Writing it back to toStart chains the next detail onto it.
                var end = Sim.CalPool.CalculateOffsetDateTime(task.ResourceID, toStart, duration, true);
                prod.PlanStartTime = toStart;
                prod.PlanEndTime = end;
                toStart = end;
            }
            else
            {
                // For same-mode tasks every detail shares the task's whole start-to-end window,
                // and toStart is not advanced.
                prod.PlanStartTime = task.StartTime;
                prod.PlanEndTime = task.EndTime;
            }
            if (facility != null)
                prod.IsOutsource = facility.IsOutMade;
            prod.ProcessTechId = detail.ProcessTechID;
            if (detail.WorkOrderType.HasValue)
                prod.WorkOrderType = detail.WorkOrderType.Value;
            else
                prod.WorkOrderType = WorkOrderType.Default;
            // The planning controller is resolved from the service container on each call and
            // builds the number from the process tech order code plus "-".
            var no = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanWorkNo(detail.ProcessTechOrderCode + "-", 3, 1);
            prod.WorkOrder = no;
            return prod;
        }

        /// <summary>
        /// 封装下料计划单Bom
        /// </summary>
        /// <param name="boms"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        public virtual List<BomDetail> GetBomDetailByProductionTaskBomDetail(List<ProductionTaskBomDetail> boms,ProductionTaskDetail detail)
        {
            // Rows are merged per item. RequireQty sums matching and lacking quantities, SingleQty
            // sums unit quantities and LossRate is averaged. For example, rows (4 matched, 1
            // lacking) and (3 matched, 2 lacking) for one item give RequireQty 10.
            var result = boms.GroupBy(x => new { x.ItemId }).Select(p => new{ ItemId = p.Key.ItemId, RequireQty = p.Sum(l => l.MatchingQty + l.LackQty), SingleQty= p.Sum(l => l.UnitQty), LossRate=p.Average(l=>l.LossRate) });
            var boms1 = new List<BomDetail>();
            foreach (var b in result)
            {
                // The merged requirement is scaled from the order quantity to this detail's
                // planned amount. For example, RequireQty 10 with OrderQty 20 gives 0.5 per unit,
                // and PlanAmount 8 then gives a requirement of 4.
                var per = b.RequireQty / detail.OrderQty;
                var rq = (decimal)detail.PlanAmount;
                var require = rq  * per;
                var bom = new BomDetail();
                bom.IsByBill = false;
                bom.RequireQty = require;
                bom.IsRecoilItem = false;
                bom.IsVritualItem = false;
                bom.ItemId = b.ItemId;
                bom.SingleQty = b.SingleQty;
                bom.AttritionRate = b.LossRate;
                boms1.Add(bom);
            }
            return boms1;
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="itemPropertyValues"></param>
        /// <returns></returns>
        public virtual List<PropertyValue> GetPropertyValues(List<ProductionTaskBomDetailPropertyValue> itemPropertyValues)
        {
            // Only Value and DefinitionId are carried over to each new PropertyValue.
            var result = new List<PropertyValue>();
            foreach (var item in itemPropertyValues)
            {
                var prop = new PropertyValue();
                prop.Value = item.Value;
                prop.DefinitionId = item.DefinitionId;
                result.Add(prop);
            }
            return result;
        }

        /// <summary>
        /// 下料时间计算
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public virtual ReleasePlanData CalculationTaskReleaseTime(ProductionTask task)
        {
            // Timing follows the same rules as GetReleasePlanDetailByTaskDetail, but the first
            // boolean flag passed to GetDurationOnFacility is true here.
            Check.NotNull(task, "task");
            var data = new ReleasePlanData();
            var start = task.StartTime;
            data.PlanTaskId = task.ID;
            data.WipResourceId = task.ResourceID;
            Facility r = null;
            if (Sim.DicAllFacility.TryGetValue(task.ResourceID, out r))
                data.WorkShopId = r.WorkShopID;
            if (task.MouldId > 0)
                data.MouldId = task.MouldId;
            if (task.MouldBarId > 0)
                data.MouldBarId = task.MouldBarId;
            data.IsSameMode = task.IsSameMode;
            var details = task.ActiveDetails.OrderBy(x => x.PromiseDelivery).ToList();
            foreach (var detail in details)
            {
                var prod = new ReleasePlanDetail();
                // The detail is added to the list before it is filled. Because the list holds the
                // same object, later assignments still appear in the result.
                data.Details.Add(prod);
                prod.DetailId = detail.ID;
                // Unlike the per-detail builder, ItemId here comes from the process tech item, not
                // the detail's own item.
                prod.ItemId = detail.ProcessTechItemId;
                if (detail.CustomerId > 0)
                    prod.CustomerId = detail.CustomerId;
                prod.ProcessTechOrderCode = detail.ProcessTechOrderCode;
                prod.ProductionOrderCode = detail.ProductOrderCode;
                prod.SaleOrderCode = detail.SaleNo;
                prod.PlanAmount = detail.PlanAmount;
                prod.IsMainItem = detail.IsMainItem;
                prod.Proportion = detail.UnitQTY;
                if (!task.IsSameMode)
                {
                    var duration = GetDurationOnFacility(task, detail, task.ResourceID, start, true, false, true);
                    if (r != null && r.WorkQty > 0)
                        duration /= r.WorkQty;
                    if (ReferenceEquals(detail, details.First()))
                        duration += task.FrontSetTimeValue;
                    else if (ReferenceEquals(detail, details.Last()))
                        duration += task.BehindSetTimeValue;
                    var end = Sim.CalPool.CalculateOffsetDateTime(task.ResourceID, start, duration, true);
                    prod.PlanStartTime = start;
                    prod.PlanEndTime = end;
                    start = end;
                }
                else
                {
                    prod.PlanStartTime = task.StartTime;
                    prod.PlanEndTime = task.EndTime;
                }
            }
            return data;
        }
    }
}
