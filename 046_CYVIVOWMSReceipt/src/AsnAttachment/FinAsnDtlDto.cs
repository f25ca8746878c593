/*
 * Holds one ASN detail line's number, ids, item code and name, expected quantity, lot and line
 * number. Here the warehouse is text, and there is no Status.
 */
namespace CYVIVO.WMS.Receipt.AsnAttachment
{
    /// <summary>
    /// 校验Asn明细打印条码用class
    /// </summary>
    public  class FinAsnDtlDto
    {
        public string No { get; set; }
        public double Id { get; set; }
        public string WarehouseNameStr { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal ExpectQty { get; set; }
        public string Lot { get; set; }
        public double ItemId { get; set; }
        public string LineNo { get; set; }
    }
}
