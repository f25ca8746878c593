/*
 * Records one serial-numbered or packaged unit received under an ASN. AsnId and AsnDetailId link
 * it to its header and detail line, and it carries its quantity, purchase quantity, inspection
 * result and grounding location.
 */
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.ZalreFen.Datas
{
    public class AsnSnInfo
    {
        public double Id { get; set; }

        public string LineNo { get; set; }

        public string PackageNo { get; set; }

        public string Lpn { get; set; }

        public string SN { get; set; }

        public decimal Qty { get; set; }

        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public SourceType SourceType { get; set; }

        public double AsnId { get; set; }

        public string AsnNo { get; set; }

        public double AsnDetailId { get; set; }

        public string AsnDetailLineNo { get; set; }

        public string ItemExtPropName { get; set; }
        public AsnSnInspectionResult? InspectionResult { get; set; }

        public string PurchaseUnit { get; set; }

        public decimal? PurchaseQty { get; set; }

        /// <summary>
        /// GroudingConfirm is a plain bool defaulting to false, while TaskNo and the grounding
        /// location fields stay null until set.
        /// </summary>
        public bool GroudingConfirm { get; set; }

        public string TaskNo { get; set; }

        public double? GroudingStorageLocationId { get; set; }

        public string GroudingStorageLocationCode { get; set; }
    }
}
