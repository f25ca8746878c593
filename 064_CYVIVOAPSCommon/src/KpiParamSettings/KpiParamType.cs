using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.KpiParamSettings
{
    /// <summary>
    /// KPI参数设置模块
    /// </summary>
    public enum KpiParamType
    {
        /// <summary>
        /// 排程管理
        /// </summary>
        [Label("排程管理")]
        Scheduling = 0,

        /// <summary>
        /// 高级计划
        /// </summary>
        [Label("高级计划")]
        AdvancePlan = 10,

        Optimization = Scheduling,
        APKpi = AdvancePlan
    }
}
