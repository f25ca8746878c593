namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    using System.Collections.Generic;

    using CYVIVO.APS.Common.Schedulings;

    /// <summary>
    /// KPI指标计算接口
    /// </summary>
    public interface IKpiCalculator
    {
        /// <summary>
        /// 汇总指标值
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="planPosition"></param>
        /// <param name="dicResTasks">按资源分组的生产任务</param>
        double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks);
    }
}
