/*
 * Counts distinct production orders that are late, judged only by their final process step. An
 * active detail with no following step makes its order late when its plan's end time passes
 * GreaterEqual, called with 1, against the detail's promised delivery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    [KpiQuota("[订单]延迟数", "生产订单指标",
       "生产单中相对于工厂交期有延迟的生产单个数（只算最后一个工序计划与工厂交期关系）",
       2)]
    public class DelayOrderQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // A null or non-positive NextProceTechOrderID marks the last process step, so only
            // final steps are collected here.
            List<ProductionTaskDetail> lstEndDetail = dicResTasks.Values.SelectMany(a => a.SelectMany(b => b.ActiveDetails)).Where(c => (c.NextProceTechOrderID == null || c.NextProceTechOrderID <= 0)).ToList();
            // The end time is read from sim.DicAllProdTask by TaskPlanID, not from the owning
            // task. Distinct makes an order with several late final details count once.
            double delayOrderCount = lstEndDetail.Where(d => sim.DicAllProdTask[d.TaskPlanID].EndTime.GreaterEqual(d.PromiseDelivery, 1)).Select(p => p.ProductOrderID).Distinct().Count();
            return delayOrderCount;
        }
    }
}
