/*
 * Grades how far the planned finish lags the factory delivery date into three levels, valued 0, 10
 * and 20.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// 交期完成
    /// </summary>
    public enum DeliveryFinish
    {
        /// <summary>
        /// 不延期【(工厂交期-计划完工日期)=0】
        /// </summary>
        [Label("不延期【(工厂交期-计划完工日期)=0】")]
        NotDelay = 00,

        /// <summary>
        /// 轻微延期【0＜(工厂交期-计划完工日期)＜=3】
        /// </summary>
        [Label("轻微延期【0＜(工厂交期-计划完工日期)＜=3】")]
        SlightDelay = 10,

        /// <summary>
        /// 严重延期【(工厂交期-计划完工日期)＞3】
        /// </summary>
        [Label("严重延期【(工厂交期-计划完工日期)＞3】")]
        SeriousDelay = 20,
        /// <summary>
        /// Aliases add no values: LightTimeOut is 10 like SlightDelay, so a switch cannot list
        /// both, and ToString may return either name.
        /// </summary>
        LightTimeOut = SlightDelay,
        MiddleTimeOut = SeriousDelay,
        NoTimeOut = NotDelay,
    }
}
