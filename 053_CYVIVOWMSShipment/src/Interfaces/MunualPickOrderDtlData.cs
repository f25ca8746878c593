/*
 * Extends a picking order detail line with an assigned location code, an assigned quantity and a
 * line number.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class MunualPickOrderDtlData : PickingOrderDetailData
    {
        public string AssignLocCode { get; set; }

        public decimal AssignQty { get; set; }

        public string LineNo { get; set; }
    }
}
