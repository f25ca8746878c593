/*
 * Releases scheduled production tasks as release plans, one group at a time, and turns failed
 * releases into task errors. ReleasePlans loads the tasks' BOM rows into the shared task BOM pool.
 * It builds one combined "panel" plan for each task that has a combined order code, collects the
 * ordinary plans, passes them through the bulk-order hook and groups them. Each group with a
 * combined order code gets its matching panel plans at the front before it is released through the
 * plan task release service. One capacity critical event pool and a map from task ID to combined
 * work code go with every group to TaskReleased.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using CYVIVO.Services;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common;
using CYVIVO.Core.Enums;
using CYVIVO.APS.Kitting;
using CYVIVO.Core.WorkOrders;
using CYVIVO.APS.CriticalEvents.Enums;
using CYVIVO.EventMessages.Release;

namespace CYVIVO.APS.Simulations
{
   /// <summary>
   ///  排产模组生排产服务
   /// </summary>
   public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// Errors from building plans and from each group collect in one result, and a failing
        /// group does not stop the groups after it.
        /// </summary>
        public virtual PlanReleaseResult ReleasePlans(IEnumerable<ProductionTask> tasks)
        {
            var result = new PlanReleaseResult();
            var planDatas = new List<ReleasePlanData>(); 
            var pool = new ProductionOrders.CriticalEventPool();
            // The pool starts with an empty value list and the capacity flow type, and this one
            // instance is shared by all groups.
            pool.Load(new List<double>(), CriticalEvents.Enums.CriticalEventFlowType.Capacity);
            // This must run before GetPanelWorkOrder, because GetPanelReleaseTask reads each
            // detail's BOM rows from this pool.
            Sim.TaskBomPool.LoadProductionTaskBomDetail(tasks.ToList());
            var panelWorkOrders = GetPanelWorkOrder(tasks);
            var panelCodes = new Dictionary<string, string>();
            if (panelWorkOrders.Count>0)
                panelCodes = panelWorkOrders.ToDictionary(x => x.PlanTaskId.Replace("ZH", ""), y => y.CombinedWorkCode);
            // Failures found while building plans go straight into result.Errors.
            var planReleases = GetReleasePlans(tasks, result.Errors, planDatas, panelCodes);
            planReleases = GetBulkWorkOrder(tasks, planReleases); 
            var groups = GroupReleasePlan(planReleases);//任务分组可以在基类里面实现
            foreach (var group in groups)
            {
                if (!group.CombinedOrderCode.IsNullOrEmpty())
                {
                    var panels = panelWorkOrders.Where(x => x.CombinedOrderCode == group.CombinedOrderCode).ToList();
                    foreach (var planData in panels)
                    {
                        // Each insert goes to index 0, so panel plans come before the group's
                        // ordinary plans, in reverse of their order in panelWorkOrders.
                        group.PlanDatas.Insert(0, planData);
                    }
                }
                var releaseResult = TaskRelease(tasks, group.PlanDatas, pool, panelCodes);
                result.Data.AddRange(releaseResult.Data);
                result.Errors.AddRange(releaseResult.Errors);
            }
            return result;
        }  

        /// <summary>
        /// This is an extension point for adding or merging bulk work orders; the base version
        /// returns the plans unchanged.
        /// </summary>
        public virtual IReadOnlyList<ReleasePlanData> GetBulkWorkOrder(IEnumerable<ProductionTask> tasks, IReadOnlyList<ReleasePlanData> releasePlans)
        {
            return releasePlans;
        }
        /// <summary>
        /// 获取拼版工单分组数据
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public virtual List<ReleasePlanData> GetPanelWorkOrder(IEnumerable<ProductionTask> tasks)
        {
            var plans = new List<ReleasePlanData>();
            // Only tasks with a combined order code produce panel plans.
            var panelTasks = tasks.Where(x => !x.CombinedOrderCode.IsNullOrEmpty()).ToList(); //取得所有拼版数据
            foreach (var task in panelTasks)
            {
                var plan = GetPanelReleaseTask(task);
                if (plan != null)
                    plans.Add(plan);
            }
            // Both branches return a list, so callers always get a non-null result and can read
            // Count directly.
            return (plans.Count>0)?plans : new List<ReleasePlanData>();
        }
        /// <summary>
        /// 获取拼版工单对象
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public virtual ReleasePlanData GetPanelReleaseTask(ProductionTask task)
        {
            Check.NotNull(task, nameof(task));
            var toStart = task.StartTime;
            var releaseData = new ReleasePlanData();
            // The "ZH" prefix marks panel plan IDs; ReleasePlans strips it again to key panelCodes
            // by task ID.
            releaseData.PlanTaskId = "ZH" + task.ID;
            releaseData.WipResourceId = task.ResourceID;
            Facility facility = null;
            if (Sim.DicAllFacility.TryGetValue(task.ResourceID, out facility))
                releaseData.WorkShopId = facility.WorkShopID;
            // Mould and mould bar IDs are copied only when they are positive; otherwise the
            // ReleasePlanData defaults stay.
            if (task.MouldId > 0)
                releaseData.MouldId = task.MouldId;
            if (task.MouldBarId > 0)
                releaseData.MouldBarId = task.MouldBarId;
            releaseData.IsSameMode = task.IsSameMode;
            releaseData.PlanNo = task.PlanNo;
            releaseData.CombinedOrderCode = task.CombinedOrderCode;
            // Only the first active detail is the base of the single release detail; the others
            // add only joined codes, IDs, the count and BOM rows. With no active details, the plan
            // has no details and no CombinedWorkCode.
            var detail = task.ActiveDetails.FirstOrDefault();
            int numOfOrders = task.ActiveDetails.Count();
            // For example, three details with codes A, B and C give "A;B;C".
            string processTechOrderCodes = task.ActiveDetails.Select(x => x.ProcessTechOrderCode).ItemsToString(";");
            string productOrdersCodes = task.ActiveDetails.Select(x => x.ProductOrderCode).ItemsToString(";");
            string saleOrderCodes = task.ActiveDetails.Select(x => x.SaleNo).ItemsToString(";");
            if (detail != null)
            {
                var detailId = task.ActiveDetails.Select(x => x.ProcessTechOrderID).ItemsToString("-");
                var detailObj = GetPanelReleasePlanDetailByTaskDetail(ref toStart,
                    detail, task, facility);
                // The first detail's amount and codes are overwritten with task-wide values, so
                // the one panel detail stands for all combined orders.
                detailObj.PlanAmount = task.PlanAmount;
                detailObj.ProcessTechOrderCode = processTechOrderCodes;
                detailObj.ProductionOrderCode = productOrdersCodes;
                detailObj.SaleOrderCode = saleOrderCodes;
                detailObj.DetailId = detailId;
                // The generated work order number becomes both the panel work order number and
                // CombinedWorkCode, which ReleasePlans maps by task ID.
                detailObj.PanelWorkOrderNo = detailObj.WorkOrder;
                releaseData.CombinedWorkCode = detailObj.WorkOrder;
                detailObj.IsPanelWorkOrder = true;
                detailObj.PanelQty = numOfOrders;
                // BOM rows of all active details are merged, then converted against the first
                // detail.
                var items = new List<ProductionTaskBomDetail>();
                foreach (var item in task.ActiveDetails)
                {
                    var taskboms = Sim.TaskBomPool.GetTaskBomDetails(item.ID);
                    items.AddRange(taskboms);
                }
                var bomDetails = GetBomDetailByProductionTaskBomDetail(items, detail);
                detailObj.BomDetails.AddRange(bomDetails);
                releaseData.Details.Add(detailObj);
            }
            return releaseData;
        }
        /// <summary>
        /// 根据任务明细数据获取拼版工单下达明细明细
        /// </summary>
        /// <param name="toStart"></param>
        /// <param name="detail"></param>
        /// <param name="task"></param>
        /// <param name="facility"></param>
        /// <returns></returns>
        public virtual ReleasePlanDetail GetPanelReleasePlanDetailByTaskDetail(ref DateTime toStart, ProductionTaskDetail detail, ProductionTask task, Facility facility)
        {
            var detailObj = new ReleasePlanDetail();
            detailObj.DetailId = detail.ID;
            detailObj.ItemId = detail.CaculateItemID;
            if (detail.CustomerId > 0)
                detailObj.CustomerId = detail.CustomerId;
            detailObj.ProcessTechOrderCode = detail.ProcessTechOrderCode;
            detailObj.ProductionOrderCode = detail.ProductOrderCode;
            detailObj.SaleOrderCode = detail.SaleNo;
            detailObj.PlanAmount = detail.PlanAmount;
            detailObj.Proportion = detail.UnitQTY;
            detailObj.IsMainItem = detail.IsMainItem;
            var _task = task;
            var details = _task.ActiveDetails;
            // Outside same mode, the span comes from the detail's duration on the task's resource
            // starting at toStart, and toStart moves to the computed end for the caller.
            if (!_task.IsSameMode)
            {
                var allTime = GetDurationOnFacility(_task, detail, _task.ResourceID, toStart, 
                    true, false, true);
                if (facility != null)
                {
                    if (facility.WorkQty > 0)
                    {
                        // A duration of 120 on a facility with WorkQty 2 becomes 60; a WorkQty of
                        // zero or less leaves it undivided.
                        allTime = allTime / facility.WorkQty;
                    }
                }
                // The first detail gets the front setup time and the last gets the back setup
                // time; a lone detail is both, but only front setup is added because the first
                // test wins.
                if (detail == details.First())
                    allTime = allTime + _task.FrontSetTimeValue;
                else if (detail == details.Last())
                    allTime = allTime + _task.BehindSetTimeValue;
                // The end time comes from the calendar pool for the task's resource, offset from
                // toStart by allTime.
                var planEndTime = Sim.CalPool.CalculateOffsetDateTime(_task.ResourceID, toStart, allTime, true);
                detailObj.PlanStartTime = toStart;
                detailObj.PlanEndTime = planEndTime;
                toStart = planEndTime;
            }
            else
            {
                detailObj.PlanStartTime = _task.StartTime;
                detailObj.PlanEndTime = _task.EndTime;
            }
            // In either branch the stored times end as the task's own start and end; the computed
            // span changes only toStart.
            detailObj.PlanStartTime = _task.StartTime;
            detailObj.PlanEndTime = _task.EndTime;
            if (facility != null)
                detailObj.IsOutsource = facility.IsOutMade;
            detailObj.ProcessTechId = detail.ProcessTechID;
            // A missing work order type falls back to a regular work order.
            if (detail.WorkOrderType.HasValue)
                detailObj.WorkOrderType = detail.WorkOrderType.Value;
            else
                detailObj.WorkOrderType = WorkOrderType.RegularWorkOrder;
            // The work number prefix is the combined order code and the process tech code, each
            // followed by a hyphen, such as "C01-P02-".
            var workOrder = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanWorkNo(task.CombinedOrderCode + "-" + detail.ProcessTechCode + "-", 3, 1);
            detailObj.WorkOrder = workOrder;
            return detailObj;
        }
        /// <summary>
        /// 下达任务
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        PlanReleaseResult TaskRelease(IEnumerable<ProductionTask> tasks, List<ReleasePlanData> plansOfReleased, ProductionOrders.CriticalEventPool criticalEventPool, 
            Dictionary<string, string> panelCodes)
        {
            var result = new PlanReleaseResult();
            var releasedResults = new List<ReleasePlanResult>();
            // An empty group skips the release service and goes to TaskReleased with no results.
            if (plansOfReleased.Count > 0)
            {
                var releaseResults = AppRuntime.Service.Resolve<IPlanTaskRelease>().TaskRelease(plansOfReleased);
                var numOfFailed = releaseResults.Count(x => x.IsSuccess == false);
                // One failed plan fails the whole group: errors are recorded for the failed plans,
                // and the method returns before TaskReleased, so the group's successful plans are
                // not passed on.
                if (numOfFailed > 0)
                {
                    var errorMessage = "下达失败".L10N();
                    foreach (var releasePlanResult in releaseResults)
                    {
                        if (!releasePlanResult.IsSuccess)
                        {
                            var planErrorMessage = errorMessage;
                            StringBuilder detailMessages = new StringBuilder();
                            // The plan message and each detail message are added with a leading
                            // comma; if any exist they replace the generic failure text.
                            if (releasePlanResult.Message != null && releasePlanResult.Message.Length > 0)
                                detailMessages.Append(",{0}".L10N().FormatArgs(releasePlanResult.Message));
                            foreach (var planDetailResult in releasePlanResult.Details)
                            {
                                if (planDetailResult.Message != null && planDetailResult.Message.Length > 0)
                                    detailMessages.Append(",工艺单编号{0}的{1}".L10N().FormatArgs(planDetailResult.ProcessTechOrderCode,
                                        planDetailResult.Message));
                            }
                            if (detailMessages.Length > 0)
                                planErrorMessage = detailMessages.ToString();
                            result.Errors.Add(new PlanTaskError(releasePlanResult.PlanTaskId, planErrorMessage));
                        }
                    }
                    return result;
                }
                else
                {
                    if (releaseResults != null && releaseResults.Count > 0)
                    {
                        releasedResults.AddRange(releaseResults);
                    }
                }
            }
            // TaskReleased receives the tasks, this group's plans, the shared pool, the panel code
            // map and the successful results, and its result replaces the empty one.
            result = TaskReleased(tasks, plansOfReleased, criticalEventPool, panelCodes, releasedResults);
            return result;
        }  
    }
}
