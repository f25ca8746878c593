/*
 * Two-value category enum whose Label attributes give standard and consignment.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// 项目类别
    /// </summary>
    public enum PsType
    {
        [Label("标准")]
        Stuff,
        [Label("寄售")]
        Consignment
    }
}
