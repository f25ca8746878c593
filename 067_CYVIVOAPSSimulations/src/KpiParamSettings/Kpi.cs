/*
 * Four KPI calculators each reduce a simulation's per-resource task lists to a single count
 * through SummaryQuota. The input is a dictionary from a double key to lists of production tasks.
 * Two calculators count tasks by their completed status or their alert flag. The other two compare
 * a delivery time against a task's end time shifted by the simulation's EarlyDays setting, using
 * GreaterEqual with a second argument of 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Simulations;
using CYVIVO.Services;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 订单提前数
    /// </summary>
    [KpiQuota("[订单]提前数", "生产订单指标", "生产单中相对于工厂交期有提前的生产单个数（只算最后一个工序计划与工厂交期关系， 工厂交期 - 计划结束时间 >= 提前天数）", 3)]
    public class AdvanceOrderQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // Keeps only details with no following process order (id null or not positive), so
            // only the last step of each order decides its earliness.
            var proDetails = dicResTasks.Values.SelectMany(a => a.SelectMany(b => b.ActiveDetails)).Where(c => c.NextProceTechOrderID == null || c.NextProceTechOrderID <= 0).ToList();
            // The detail's task is found by TaskPlanID in the simulation's task dictionary.
            // Example: task end on the 10th with EarlyDays 2 needs a promise delivery on or after
            // the 12th. Distinct on ProductOrderID counts an order once even when it has several
            // qualifying final details.
            var proQty = proDetails.Where(d => d.PromiseDelivery.GreaterEqual(sim.DicAllProdTask[d.TaskPlanID].EndTime.AddDays(sim.Settings.EarlyDays), 1))
                .Select(p => p.ProductOrderID).Distinct().Count();

            return proQty;
        }
    }

    /// <summary>
    /// 提前任务数
    /// </summary>
    [KpiQuota("[计划]提前数", "计划指标", "来源数据中已延迟的计划个数（ 交期（包括下一任务节点开始日期） - 计划结束时间 > 提前天数）", 12)]
    public class AdvancePlanQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // Counts tasks, not details; the break below ensures each task adds at most one.
            var tasks = 0;
            foreach (var res in dicResTasks)
            {
                var eTask = res.Value;
                foreach (var proTask in eTask)
                {
                    foreach (var proDetail in proTask.ActiveDetails)
                    {
                        var time = proDetail.PromiseDelivery;
                        // For a detail that feeds a later process order, the deadline becomes the
                        // earliest start among the next task plans from planPosition, but only
                        // when that start is earlier than the promise delivery.
                        if ((proDetail.NextProceTechOrderID ?? 0) > 0) //是否是工厂交期
                        {
                            var nextTaskDetails = planPosition.GetNextTaskPlan(proDetail);
                            if (nextTaskDetails != null && nextTaskDetails.Count > 0)
                            {
                                var nextMinTime = nextTaskDetails.Min(o => o.StartTime);
                                if (time > nextMinTime)//因为只存赶工后的时间，所以交期一定会大于或等于下一节点的时间，取最小时间
                                {
                                    time = nextMinTime;
                                }
                            }
                        }

                        // Same early test as the order KPI, applied to the possibly tightened
                        // deadline. Example: deadline on the 15th, task end on the 12th, EarlyDays
                        // 3 gives a comparison against the 15th.
                        if (time.GreaterEqual(proTask.EndTime.AddDays(sim.Settings.EarlyDays), 1))
                        {
                            tasks += 1;
                            // The first qualifying detail settles this task, so the remaining
                            // details are skipped.
                            break;
                        }
                    }
                }
            }

            return tasks;
        }
    }

    /// <summary>
    /// 异常任务数
    /// </summary>
    [KpiQuota("[计划]异常数", "计划指标", "来源数据中警告的计划个数", 9)]
    public class AlertPlanQtyKpi : IKpiCalculator
    {
        /// <summary>警告任务数</summary>
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // Flattens every resource list and counts the tasks whose IsAlert is set.
            return dicResTasks.Values.SelectMany(p => p).Count(p => p.IsAlert);
        }
    }

    /// <summary>
    /// 已完成任务数
    /// </summary>
    [KpiQuota("[计划]已完成数", "计划指标", "来源数据中已完成的计划个数", 6)]
    public class CompletedPlanQtyKpi : IKpiCalculator
    {
        /// <summary>已完成任务数</summary>
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // Counts tasks in all resource lists whose status is Completed.
            return dicResTasks.Values.SelectMany(p => p).Count(p => p.Status == TaskPlanStatus.Completed);
        }
    }
}
