/*
 * Pairs an item code with a requirement string; a plain data holder.
 */
namespace CYVIVO.WMS.Receipt.Pickup.Models
{
    public class PickupPlanContrastSyncItem
    {
        public string ItemCode { get; set; }
        public string Requirement { get; set; }
    }
}
