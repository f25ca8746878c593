/*
 * Holds one imported ASN row as raw text: every value, quantities and dates included, is a string,
 * and nothing here parses or checks it. DetailInfo keeps the source DataRow alongside the copied
 * fields.
 */
using System.Data;
using System.Web;



namespace CYVIVO.WMS.Portal.Receipt
{
    public class AsnImportDataViewModel
    {
        public string SupplierCode { get; set; }

        public string OrderType { get; set; }

        public string WarehouseName { get; set; }

        public string DeliveryDate { get; set; }

        public string PONo { get; set; }

        public string PODetailLineNo { get; set; }

        public string ItemCode { get; set; }

        public string Qty { get; set; }

        public string ProductDate { get; set; }

        public string InvalidDate { get; set; }

        public string Lot { get; set; }

        public string LotAtt05 { get; set; }

        public string LotAtt06 { get; set; }

        public string LotAtt07 { get; set; }

        public string LotAtt08 { get; set; }

        public string LotAtt09 { get; set; }

        public string LotAtt10 { get; set; }

        public string LotAtt11 { get; set; }

        public string LotAtt12 { get; set; }

        /// <summary>
        /// Source row for this entry, held by reference, so later changes to that DataRow show
        /// through this property.
        /// </summary>
        public DataRow DetailInfo { get; set; }
    }
}
