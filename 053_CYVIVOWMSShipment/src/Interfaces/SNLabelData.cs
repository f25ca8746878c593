/*
 * Adds item id, code and name to a package label record.
 */
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SNLabelData: PackageLabelData
    {
        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }
    }
}
