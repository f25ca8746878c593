/*
 * Carries a pair of double ids, a user and an item, as plain settable properties.
 */
namespace CYVIVO.EMS.Fittings.Repairs
{
    public class OADetailList
    {
        public double UseId { get; set; }
        public double ItemId { get; set; }
    }
}
