/*
 * Extends TaskData with order type, warehouse id and code, and serial-number and location flags.
 * ReplenishmentAutoData pairs a code with an integer Type.
 */
using CYVIVO.Inventory.Task;
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class ReplenishmentTaskData : TaskData
    {
        public string OrderType { get; set; }
        public double WarehouseId { get; set; }

        public string WarehouseCode { get; set; }
        public bool IsSerialNumber { get; set; }
        public bool IsLocation { get; set; }
    }

    public class ReplenishmentAutoData
    {
        public string Code { get; set; }
        public int Type { get;  set; }
    }
}
