/*
 * Payload submitting a list of serial numbers to an ASN, with the target warehouse, location and
 * RecourceId.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Interfaces.ApiModels
{
    public class SnInstorageSubmitModel
    {
        public string AsnNo { get; set; }

        public double WarehouseId { get; set; }

        public string Location { get; set; }

        public double RecourceId { get; set; }

        public List<string> SnList { get; set; }
    }
}
