/*
 * Carries a scan delivery submit: warehouse, order number, label numbers and assignment rows.
 * LabelNoList starts null, while the assignment list starts empty.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitScanDeliveryData
    {
        public double WarehouseId { get; set; }

        public string ShippingOrderNo { get; set; }

        public List<string> LabelNoList { get; set; }

        public List<SubmitDeliveryAssignData> SubmitDeliveryAssignDatas { get; set; } = new List<SubmitDeliveryAssignData>();
    }
}
