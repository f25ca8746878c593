/*
 * Carries a set of bill ids and one template id, all held as doubles.
 */
namespace CYVIVO.WMS
{
    public class PrintDatas
    {
        public double[] BillIdList { get; set; }

        public double BillTemplateId { get; set; }
    }
}
