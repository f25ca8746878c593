/*
 * Groups the inputs for shipment operations into one object: an order header and a detail line,
 * lists of serial, inventory-collection and string data, ItemStockData keyed by a double id, and
 * an optional type and staging location. No member has an initializer, so every list and the
 * dictionary start null.
 */
using System.Collections.Generic;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Models
{
    /// <summary>
    /// 发运相关方法参数
    /// </summary>
    public class SoDeliveryParam
    {
        public ShippingOrder So { set; get; }
        public ShippingOrderDetail SoDetail { set; get; }
        public List<DeliverySnData> shippingOrderSnList { set; get; }
        public List<InvCollectData> invCollectDataList { set; get; }
        public List<InvCollectData> cancelAssignDataList { set; get; }
        public List<string> itemStockSnList { set; get; }
        public List<string> shipmentSns { set; get; }
        public List<string> updateSnState { set; get; }
        public Dictionary<double, ItemStockData> itemStockDataList { set; get; }
        public string employeeCode { set; get; }
        public int? type { set; get; }
        public double? ToStageLocId { get; set; }
    }
}
