using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.QualityRepairs
{
    /// <summary>
    /// 品质维修单状态
    /// </summary>
    public enum RepareQualityState
    {
        /// <summary>
        /// 待维修
        /// </summary>
        [Label("待维修")]
        ToRepair = 0,

        /// <summary>
        /// 维修中
        /// </summary>
        [Label("维修中")]
        Repairing = 1,

        /// <summary>
        /// 待审核
        /// </summary>
        [Label("待审核")]
        ToAudit = 2,

        /// <summary>
        /// 审核中
        /// </summary>
        [Label("审核中")]
        Auditing = 3,

        /// <summary>
        /// 驳回
        /// </summary>
        [Label("驳回")]
        Reject = 4,

        /// <summary>
        /// 已维修
        /// </summary>
        [Label("已维修")]
        Repaired = 5,
    }
}
