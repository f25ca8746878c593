/*
 * Pairs an assigned location code with the decimal quantity assigned to it.
 */
namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    public class SoDetailAssignData
    {
        public string AssignLocCode { get; set; }
        public decimal AssignQty { get; set; }
    }
}
