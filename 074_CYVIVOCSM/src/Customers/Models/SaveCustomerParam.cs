/*
 * Carries a customer id and an integer flag whose setter is internal.
 */
namespace CYVIVO.CSM.Customers.Models
{
    public class SaveCustomerParam
    {
        public object FCUSTID { get; set; }

        public int F_evtatro_bgbs { get; internal set; }
    }
}
