/*
 * Holds one string and one double as settable properties, with no logic of its own.
 */
namespace CYVIVO.ShipPlan.ShippingNoticePlans.VirtualItemUpload
{
    public class Needreturndata
    {
        public string FID { get; set; }
        public double F_evtatro_MOMSJID { get; set; }
    }
}
