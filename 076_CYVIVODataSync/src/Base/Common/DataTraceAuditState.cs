/*
 * Lists the audit states of trace documents. Several names are aliases that share one number, for
 * example Saved and 未提交 are both 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Base.Common
{
    /// <summary>
    /// 追溯单据审核状态
    /// </summary>
    public enum DataTraceAuditState
    {
        [Label("无")]
        None = 0,

        [Label("未填写")]
        NotWorte = 1,

        [Label("未提交")]
        未提交 = 2,
        Saved = 未提交,

        [Label("未推送")]
        NotPushed = 3,

        [Label("已提交")]
        Submitted = 4,

        [Label("待审核")]
        待审核 = 5,
        /// <summary>
        /// These aliases are equal to 待审核 (5), so a switch statement cannot list two of them as
        /// separate cases.
        /// </summary>
        PendingAudit = 待审核,
        Pending = 待审核,
        未审核 = 待审核,
        UnAudit = 待审核,
        Unconfirmed = 待审核,

        [Label("已审核")]
        已审核 = 6,
        Confirmed = 已审核,

        [Label("已放行")]
        AllowPass = 7,

        [Label("已记录")]
        Record = 8,

        [Label("未签收")]
        未签收 = 9,

        [Label("已签收")]
        已签收 = 10,
    }
}
