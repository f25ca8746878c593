/*
 * Describes a delivery submit for one order id and its detail lines. Each line gives its ids, a
 * quantity, a serial-number flag, package labels and packing SN entries. DetailList, LabelList and
 * SnDataList have no initializer and stay null until set.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitDeliveryData
    {
        public double Id { get; set; }
        public List<SubmitDeliveryDetailData> DetailList { get; set; }
    }


    public class SubmitDeliveryDetailData
    {
        public double ShippingOrderDetailId { get;  set; }

        public string LineNo { get;set; }

        public decimal Qty { get; set; }

        public bool IsSerialNumber { get; set; }

        public List<CYVIVO.Packages.ItemLabels.PackageLabelData> LabelList { get; set; }

        public List<CYVIVO.WMS.Interfaces.Datas.PackingLabelSnData> SnDataList { get; set; }
    }
}
