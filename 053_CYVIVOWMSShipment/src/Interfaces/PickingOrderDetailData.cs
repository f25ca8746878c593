/*
 * Describes one shipping order detail line for picking. It carries order and line ids; item
 * identity and text; expected and picked quantities; the item ext prop value and name; storer,
 * project and task numbers; a default target location and a minimum partition; shipping type as
 * text and as a number; a sale order number; LotAtt08; and several flags. The manual pick detail
 * line inherits from it.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class PickingOrderDetailData
    {
        public double ShippingOrderId { get;  set; }
        public double ShippingOrderDetailId { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemSpecificationModel { get; set; }
        public string ItemUnitName { get; set; }
        public string ItemManagerName { get; set; }
        public decimal ExpectQty { get; set; }
        public decimal PickingQty { get; set; }
        public bool IsSerialNumber { get; set; }
        public bool IsLocation { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public string StorerCode { get;  set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        public bool IsPcbItem { get; set; }
        /// <summary>
        /// The initializers here and on ShippingTypeNum, IsGift and IsBomControl set false or 0,
        /// the same values C# gives by default, so they change nothing.
        /// </summary>
        public bool IsIgnoreItemExtProp { get; set; } = false;
        public string DefaultTargetLocationCode { get; set; }
        public decimal MinPartition { get; set; }
        public string ShippingType { get; set; }
        public string SaleOrderNo { get; set; }
        public string LotAtt08 { get; set; }
        public int ShippingTypeNum { get; set; } = 0;
        public int SaleOutEnum { get;  set; }
        public bool IsGift { get;  set; }= false;

        public bool IsBomControl { get; set; } = false;


      
    }
}
