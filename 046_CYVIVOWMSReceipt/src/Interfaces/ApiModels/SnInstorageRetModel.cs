/*
 * Detail line of serial-number inbound storage, with quantity and item description fields. AsnNo
 * and OrderType are read through the parent Asn model.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Interfaces.ApiModels
{
    public class SnInstorageRetModel
    {
        public double Id { get; set; }

        /// <summary>
        /// Yields null when Asn is not set instead of throwing; OrderType behaves the same way.
        /// </summary>
        public string AsnNo { get => Asn?.AsnNo; }

        public string OrderType { get => Asn?.OrderType; }

        public string LineNo { get; set; }

        public decimal Qty { get; set; }

        public string ItemUnitName { get; set; }

        public string ItemSpecificationModel { get; set; }

        public string ItemManagerName { get; set; }

        public SnInstorageAsnModel Asn { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

    }
}
