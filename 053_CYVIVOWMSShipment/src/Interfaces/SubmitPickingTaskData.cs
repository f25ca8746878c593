/*
 * Extends SubmitTaskData with a picking result: source id, picking and confirmed location, LPN and
 * lot, onhand id, quantity, container, package labels and an SN list.
 */
using CYVIVO.Inventory.Task;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitPickingTaskData : SubmitTaskData
    {
        private string pickingLpn;
        public double TaskSourceId { get; set; }
        public string PickingStorageLocation { get; set; }
        public string ConfirmStorageLocation { get; set; }
        /// <summary>
        /// Reads as "*" whenever the stored value passes IsNullOrEmpty. ConfirmLpn has no such
        /// fallback and stays null unless set.
        /// </summary>
        public string PickingLpn { get => this.pickingLpn.IsNullOrEmpty() ? "*" : this.pickingLpn; set => this.pickingLpn = value; }
        public string ConfirmLpn { get; set; }
        public string Lot { get; set; }
        public string ConfirmLot { get; set; }
        public double LotLpnOnhandId { get; set; }
        public decimal PickingQty { get; set; }
        public string ContainerCode { get; set; }
        /// <summary>
        /// This list and SNList have no initializer and are null until assigned.
        /// </summary>
        public List<CYVIVO.Packages.ItemLabels.PackageLabelData> PackageLabelList { get; set; }
        public List<CYVIVO.WMS.Interfaces.Datas.PackingLabelSnData> SNList { get; set; }
    }
}
