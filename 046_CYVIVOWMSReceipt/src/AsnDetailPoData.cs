/*
 * Property bag describing one ASN line by its state, actual and expected quantities, optional
 * prepare state, gift flag and optional purchase order detail id.
 */
using System;

namespace CYVIVO.WMS.Receipt
{
    public class AsnDetailPoData
    {
        public Double Id { get; set; }
        public Double? PurchaseOrderDetailId { get; set; }
        public AsnState AsnState { get; set; }
        public decimal ActualQty { get; set; }
        public decimal ExpectQty { get; set; }
        public GoodsPrepareState? AsnPrepareState { get; set; }
        public bool isGift { get; set; }
    }
}
