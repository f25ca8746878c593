using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit
{
    /// <summary>
    /// 不合格审核状态
    /// </summary>
    public enum AuditStatus
    {
        /// <summary>
        /// 处理中（已给出处理意见，审核未结束）
        /// </summary>
        [Label("处理中")] Processing = 0,

        /// <summary>
        /// 审核完成
        /// </summary>
        [Label("审核完成")] Success = 1,
    }
}
