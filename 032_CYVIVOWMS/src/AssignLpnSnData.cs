/*
 * Pairs a serial number string with a decimal quantity for assignment.
 */
namespace CYVIVO.WMS
{
    public class AssignLpnSnData
    {
        public string Sn { get; set; }
        public decimal Qty { get; set; }
    }
}
