using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// Values are explicit; UnReview is also the default value, 0.
    /// </summary>
    public enum ReviewStatus
    {
        /// <summary>
        /// 未评审
        /// </summary>
        [Label("未评审")]
        UnReview = 0,

        /// <summary>
        /// 已评审
        /// </summary>
        [Label("已评审")]
        ReView = 1,

        已评审 = ReView
    }
}
