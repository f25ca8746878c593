/*
 * Mirrors FinAsnDtlDto's ASN detail fields, but adds Status.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.AsnAttachment
{
    /// <summary>
    /// 校验Asn明细打印条码用class
    /// </summary>
    public class FinAsnDtlVO
    {
        public string No { get; set; }
        public double Id { get; set; }
        /// <summary>
        /// Decimal here, not a name string. FinAsnDtlDto carries the warehouse as text in
        /// WarehouseNameStr instead.
        /// </summary>
        public decimal WarehouseName { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal ExpectQty { get; set; }
        public string Lot { get; set; }
        public decimal Status { get; set; }
        public double ItemId { get; set; }
        public string LineNo { get; set; }
    }
}
