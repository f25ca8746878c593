/*
 * Extends the inventory TaskData with picking task fields. These are assigned and serial
 * quantities; order number, type and name; operator; item and source ids; same-location,
 * same-onhand and same-LPN flags; PcsAndSet; XPlate and set limits; creator and creation time; and
 * picking, package and LPN flags with an optional packing type id and a pack label.
 */
using CYVIVO.Inventory.Task;
using System;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class PickingTaskData : TaskData
    {
        public decimal AssignQty { get; set; }
        public string OrderNo { get; set; }
        public string OrderType { get; set; }
        public string Name { get; set; }
        public string Operator { get; set; }
        public bool IsSerialNumber { get; set; }
        public decimal SerialQty { get; set; }
        public double ItemId { get; set; }
        public double TaskSourceId { get; set; }
        public bool IsSameLocation { get; set; }
        public bool IsSameOnhand { get; set; }
        public bool IsSameLpn { get; set; }
        public int PcsAndSet { get; set; }
        /// <summary>
        /// These limits are nullable, so null stays distinct from a limit of zero.
        /// </summary>
        public int? XPlateLimit { get; set; }
        public decimal? XPlateRateLimit { get; set; }
        public int? SetQty { get; set; }
        public bool IsPcbItem { get; set; }
        public decimal? SoDtlXPlateQty { get; set; }
        public decimal? SoDtlSetQty { get; set; }
        public string CreateName { get;  set; }
        public DateTime CreateTime { get;  set; }
        public bool IsPicking { get; set; }
        public bool IsPackage { get; set; }
        public double? PackingTypeId { get; set; }
        public string PackLabel { get; set; }
        public bool IsLPN { get; set; }
    }
}
