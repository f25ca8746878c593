/*
 * Two audit states, Auditing as 0 and Audited as 1; AtWork and Unaudited are aliases for Auditing.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 审核状态
    /// </summary>
    public enum AuditState
    {
        [Label("待审核")]
        Auditing,

        [Label("已审核")]
        Audited,
        // 调用方的别名
        AtWork = Auditing, Unaudited = Auditing,
    }
}
