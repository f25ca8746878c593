using System.Collections.Generic;
using CYVIVO.APS.Common.AdvancePlans;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    /// <summary>
    /// Computes the plan KPIs from the production-order list and the plan list and returns the
    /// summary as a string; the meaning of that string is up to each implementation.
    /// </summary>
    public interface  IAPKpiCalculator
    {
        /// <summary>
        /// 高级计划指标汇总
        /// </summary>
        /// <param name="uiDataCreator"></param>
        /// <param name="poDataList"></param>
        /// <param name="planDataList"></param>
        /// <returns></returns>
       string SummaryQuota(UIDataCreator uiDataCreator,List<APLoadingData> poDataList,List<APLoadingData> planDataList);

    }
}
