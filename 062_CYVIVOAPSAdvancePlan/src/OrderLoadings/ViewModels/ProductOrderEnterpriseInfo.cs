/*
 * Pairs a product order id with an enterprise name.
 */
namespace CYVIVO.APS.AdvancePlan.OrderLoadings.ViewModels
{
    public class ProductOrderEnterpriseInfo
    {
        public double ProductOrderId { get; set; }
        public string EnterpriseName { get; set; }
    }
}
