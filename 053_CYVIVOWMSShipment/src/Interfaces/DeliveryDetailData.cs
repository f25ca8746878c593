/*
 * Describes one shipping order detail line with item data; expected, picking, shipping, sown and
 * unsown quantities; serial-number and part-shipping flags; and the assignment rows under it.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class DeliveryDetailData
    {

        public double ShippingOrderDetailId { get;  set; }

        public string LineNo { get; set; }

        public string OrderNo { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public string ItemSpecificationModel { get; set; }

        public string ItemManagerName { get; set; }

        public string OrderState { get; set; }

        public decimal Qty { get;  set; }

        public bool IsSerialNumber { get; set; }

        public string ScanState { get; set; }

        public double ItemId { get; set; }

        public decimal ExpectQty { get; set; }

        public decimal PickingQty { get; set; }
        
        public decimal ShippingQty { get; set; }
        
        public bool IsPartShipping { get; set; }

        public string ItemUnitName { get; set; }

        public decimal SowQty { get; set; }
        public decimal UnSowQty { get; set; }

        public string ProductType { get; set; }//料号种类

        /// <summary>
        /// Starts as an empty list, so a fresh instance can be enumerated without a null check
        /// unless a caller assigns null.
        /// </summary>
        public List<DeliverySoAssignData> DeliverySoAssignDatas { get; set; } = new List<DeliverySoAssignData>();
    }
}
