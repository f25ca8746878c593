/*
 * Serializable row describing one repacking bill line for listing: id, bill number, line number,
 * state text, carton, creation date and customer name.
 */
using System;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class ApiRePackingDetailData
    {
        public double Id { get; set; }
        public string No { get; set; }
        public int LineNo { get; set; }
        public string State { get; set; }
        public double? CartonId { get; set; }
        public string CartonCode { get; set; }
        public string CartonName { get; set; }
        public DateTime CreateDate { get; set; }
        public string CustomerName { get; set; }
    }
}
