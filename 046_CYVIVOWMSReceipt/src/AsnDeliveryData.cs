/*
 * Two property bags with no behaviour of their own. AsnDeliveryPoData holds an ASN line's state,
 * received, expected and cancelled quantities, prepare state and gift flag against an optional
 * purchase order detail id. AsnDeliverySoData holds expected and cancelled quantities against an
 * optional SO detail id.
 */
using System;

namespace CYVIVO.WMS.Receipt
{
    public class AsnDeliveryPoData
    {
        public Double Id { get; set; }
        public Double? PurchaseOrderDetailId { get; set; }
        public AsnState AsnState { get; set; }
        public decimal ReceiveQty { get; set; }
        public decimal ExpectQty { get; set; }
        public decimal CancelQty { get; set; }
        public GoodsPrepareState? AsnPrepareState { get; set; }
        public bool isGift { get; set; }
    }

    public class AsnDeliverySoData
    {
        public double AsnId { get; set; }
        public string LineNo { get; set; }
        public double Id { get; set; }
        public Double? SoDetailId { get; set; }
        public decimal CancelRecQty { get; set; }
        public decimal ExpectQty { get; set; }
        public decimal CancelQty { get; set; }

    }
}
