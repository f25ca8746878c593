/*
 * Serializable pick-list entry for a repacking bill: its id, number and customer name.
 */
using System;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class RePackingNoData
    {
        public double Id { get; set; }
        public string No { get; set; }
        public string CustomerName { get; set; }
    }
}
