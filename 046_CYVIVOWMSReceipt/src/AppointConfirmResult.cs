/*
 * Outcome of confirming an appointment: either confirmed or cancelled.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    public enum AppointConfirmResult
    {
        [Label("确认")]
        CONFIRM,
        [Label("取消")]
        CANCEL
    }
}
