/*
 * Extends SubmitTaskData with replenishment confirmation fields: source id, wave plan code,
 * confirmed onhand id, quantity, LPN and lot, container, package labels and an SN list.
 */
using CYVIVO.Inventory.Task;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitReplenishmentTaskData : SubmitTaskData
    {
        public double TaskSourceId { get; set; }

        public string WavePlanCode { get; set; }

        public double ConfirmLotLpnOnhandId { get; set; }

        public decimal ConfirmReplenishQty { get; set; }
        /// <summary>
        /// A plain property with no "*" substitute. Both list properties below also start null.
        /// </summary>
        public string ConfirmLpn { get; set; }
        public string ConfirmLot { get; set; }
        public string ContainerCode { get; set; }
        public List<CYVIVO.Packages.ItemLabels.PackageLabelData> PackageLabelList { get; set; }
        public List<CYVIVO.WMS.Interfaces.Datas.PackingLabelSnData> SNList { get; set; }
    }
}
