using CYVIVO.ObjectModel;

namespace CYVIVO.MES.HybridWorkShares.Enum
{
    /// <summary>
    /// 审核状态
    /// </summary>
    public enum ApprovalState
    {
        /// <summary>
        /// 待审核
        /// </summary>
        [Label("待审核")]
        PendingReview = 0,
        /// <summary>
        /// 审核通过
        /// </summary>
        [Label("完成")]
        Finish = 3,
        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 4,
    }

}
