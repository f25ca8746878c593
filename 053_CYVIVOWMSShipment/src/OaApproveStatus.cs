/*
 * Lists OA approval states: zero is in progress, one is approved.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// OA审核状态
    /// </summary>
    public enum OaApproveStatus
    {
        [Label("审核中")]
        Proccessing = 0,

        [Label("已完成")]
        Approved
    }
}
