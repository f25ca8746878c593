/*
 * Holds one replenishment line: item and unit, an OrderType enum value with a separate label
 * string, StayWarehouseId, the warehouse by id and code, unfinished and finished quantities, the
 * replenish basis, target and pick-to locations, a quantity and the item ext prop.
 */
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class ReplenishmentDtlData
    {
        public double ItemIOId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string UnitCode { get; set; }
        /// <summary>
        /// This label is set independently of OrderType, and nothing here keeps the two in step.
        /// </summary>
        public string OrderTypeToLabel { get; set; }
        public OrderType OrderType { get; set; }
        public double StayWarehouseId { get; set; }

        public double WarehouseId { get; set; }
        public string WarehouseCode { get; set; }

        public decimal UnFinishQty { get; set; }

        public decimal FinishQty { get; set; }

        public string ReplenishBasis { get; set; } 

        public string ToLocCode { get; set; }

        public string PickToLoc { get; set; }

        public decimal Qty { get; set; }

        public string ItemExtProp { get; set; }
    }
}
