using CYVIVO.ObjectModel;

namespace CYVIVO.MES.StandardCraftCards.Enum
{
    /// <summary>
    /// 标准工艺卡状态
    /// </summary>
    public enum CraftCardState
    {
        /// <summary>
        /// 待提交
        /// </summary>
        [Label("待提交")]
        ToBeSumbit = 0,

        /// <summary>
        /// 待审核
        /// </summary>
        [Label("待审核")]
        ToBeAudit = 1,

        /// <summary>
        /// 审核中
        /// </summary>
        [Label("审核中")]
        Audit = 2,

        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audited = 3,

        /// <summary>
        /// 驳回
        /// </summary>
        [Label("驳回")]
        Reject = 4,
    }
}
