/*
 * Holds a manual pick submit for one order detail: order and detail ids, container, picked
 * quantity, onhand rows and scanned labels. Both lists start empty.
 */
using CYVIVO.WMS.Interfaces.Datas;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitMunualPickData
    {
        public double SoId { get; set; }
        public double SoDtlId { get; set; }
        public string ContainerCode { get; set; }
        public decimal PickingQty { get; set; }
        public List<SubmitOnhandData> Onhands { get; set; } = new List<SubmitOnhandData>();
        public List<SubmitScanLabelData> Sns { get; set; } = new List<SubmitScanLabelData>();
    }
}
