using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.Simulations.ReportViewModels
{
    /// <summary>
    /// 负载计算类型
    /// </summary>
    public enum CalculateQtyType
    {
        /// <summary>
        /// 按开始时间计算
        /// </summary>
        [Label("按开始时间计算")]
        Start,
        /// <summary>
        /// 按天计算
        /// </summary>
        [Label("按天计算")]
        Day
    }
}
