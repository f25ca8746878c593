/*
 * Gives the percentage of distinct production orders that are not late, rounded to two decimals.
 * Lateness is tested the same way as in the delayed-order count: final-step details whose plan end
 * time passes GreaterEqual, called with 1, against the promised delivery.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    [KpiQuota("交期达成", "生产订单指标",
        "交期达成率 = （生产单数-延迟数） ÷ 生产单数 × 100%",
        4, true)]
    public class DeliveryReachKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // The denominator counts every distinct order across all active details, not only
            // final steps.
            double total = dicResTasks.Values.SelectMany(a => a.SelectMany(b => b.ActiveDetails.Select(c => c.ProductOrderID))).Distinct().Count();
            // With no orders this returns 0 instead of dividing by zero.
            if (total == 0)
            {
                return 0;
            }
            List<ProductionTaskDetail> lstEndDetail = dicResTasks.Values.SelectMany(a => a.SelectMany(b => b.ActiveDetails)).Where(c => (c.NextProceTechOrderID == null || c.NextProceTechOrderID <= 0)).ToList();
            double delayCount = lstEndDetail.Where(d => sim.DicAllProdTask[d.TaskPlanID].EndTime.GreaterEqual(d.PromiseDelivery, 1)).Select(p => p.ProductOrderID).Distinct().Count();

            // Example: 8 orders with 2 late give (8 - 2) / 8 * 100 = 75.
            double result = (total - delayCount) / total * 100;

            return System.Math.Round(result, 2);
        }
    }
}
