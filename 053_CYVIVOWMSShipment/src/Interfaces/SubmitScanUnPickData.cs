/*
 * Carries an unpick submit: warehouse, order number, label numbers, UnPickLocCode and assignment
 * rows. LabelNoList starts null and the assignment list starts empty.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitScanUnPickData
    {
        public double WarehouseId { get; set; }

        public string ShippingOrderNo { get; set; }

        public List<string> LabelNoList { get; set; }

        public string UnPickLocCode { get; set; }

        public List<SubmitUnPickAssignData> SubmitUnPickAssignDatas { get; set; } = new List<SubmitUnPickAssignData>();
    }
}
