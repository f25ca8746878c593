/*
 * Review states: UnReview 0, ReView 1, then Sent, Confirm, UnConfirm and Business at 2 to 5. Every
 * other name aliases 0 or 1, None and Pending among them, so parsing any of those names gives one
 * of the first two states.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans
{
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

        已评审 = ReView,
        [Label("已发送")]
        Sent = 2,
        [Label("已确认")]
        Confirm = 3,
        [Label("未确认")]
        UnConfirm = 4,
        [Label("业务")]
        Business = 5,
        None = UnReview,
        UNREVIEW = UnReview,
        未审核 = UnReview,
        待审核 = UnReview,
        Pending = UnReview,
        REVIEWED = ReView,
        Reviewed = ReView,
        Audited = ReView,
        Approved = ReView,
        复核 = ReView,
        已审核 = ReView
    }
}
