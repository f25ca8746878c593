/*
 * Bill kinds with fixed values: shipping order 0 and ASN 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.UnUploadLogs
{
    public enum BillType
    {
        [Label("发运单")]
        ShippingOrder = 0, // 发运单

        [Label("ASN单")]
        Asn = 1            // ASN单
    }
}
