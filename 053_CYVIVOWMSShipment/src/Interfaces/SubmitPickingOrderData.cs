/*
 * Carries one picking submit line: order and detail ids, source location, LPN and lot, quantity,
 * target location and LPN, container, onhand id and an SN list.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitPickingOrderData
    {
        /// <summary>
        /// Backing fields for the two LPN properties, whose getters substitute "*".
        /// </summary>
        private string sourceLpn, targetLpn;

        public double ShippingOrderId { get; set; }
        public double ShippingOrderDetailId { get; set; }
        public string SourceLocationCode { get; set; }
        /// <summary>
        /// The getter returns "*" for any stored value that IsNullOrEmpty reports as empty. A
        /// stored "A1" reads back unchanged.
        /// </summary>
        public string SourceLpn { get => this.sourceLpn.IsNullOrEmpty()? "*": this.sourceLpn; set => this.sourceLpn = value; }
        public string SourceLotCode { get; set; }
        public decimal PickingQty { get; set; }
        public string TargetLocationCode { get; set; }
        public string TargetLpn { get => this.targetLpn.IsNullOrEmpty()? "*":this.targetLpn; set => this.targetLpn = value; }
        public string ContainerCode { get; set; }
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<CYVIVO.WMS.Interfaces.Datas.PackingLabelSnData> SNList { get; set; }
    }
}
