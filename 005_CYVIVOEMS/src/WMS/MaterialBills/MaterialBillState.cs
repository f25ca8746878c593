/*
 * Material requisition states; values start at -1 for the error state, so zero, the default value,
 * means awaiting confirmation rather than an error.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.WMS.MaterialBills
{
    /// <summary>
    /// 领料单的单据状态
    /// </summary>
    public enum MaterialBillState
    {
        [Label("错误")]
        Err = -1,
        [Label("待确认")]
        WaitConfirm = 0,
        [Label("已确认")]
        ENTERED = 1,
        [Label("已审批")]
        APPROVED = 2,
        [Label("已接单")]
        ACCEPTED = 3,
        [Label("已处理")]
        PROCESSED = 4,
        [Label("已取消")]
        CANCELED = 5,
        /// <summary>
        /// None (6) means no material was issued; it is a real state, not an empty value.
        /// </summary>
        [Label("无发料")]
        None = 6,
        [Label("已请求")]
        REQUEST = 7
    }
}
