/*
 * Plain carrier that pairs several bill ids with one print template id.
 */
namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    public class PrintDatas
    {
        public double[] BillIdList { get; set; }

        public double BillTemplateId { get; set; }
    }
}
