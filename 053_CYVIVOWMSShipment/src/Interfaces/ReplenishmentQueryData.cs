/*
 * Carries filter values: item, location, area and work area codes and a ReplenishSource string.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class ReplenishmentQueryData
    {
        public string ItemCode { get; set; }
        public string LocCode { get; set; }
        public string AreaCode { get; set; }
        public string WorkAreaCode { get; set; }
        public string ReplenishSource { get; set; }
    }
}
