using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules
{
    /// <summary>
    /// 途径区域指定级别
    /// </summary>
    public enum AssignLevel
    {
        /// <summary>
        /// 指定
        /// </summary>
        [Label("指定")]
        Appoint = 0,
        /// <summary>
        /// 优先
        /// </summary>
        [Label("优先")]
        Senior = 10,
        Designated = Appoint,
    }
}
