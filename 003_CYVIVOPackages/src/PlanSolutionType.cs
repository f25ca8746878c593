using CYVIVO.ObjectModel;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 品质消息处理方案
    /// </summary>
    public enum PlanSolutionType
    {
        /// <summary>
        /// 全检
        /// </summary>
        [Label("全检")]
        FullInspection,
        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrapping,
        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        Pending
    }
}
