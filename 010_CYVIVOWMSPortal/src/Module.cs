/*
 * Portal module startup: when it initializes, it registers the purchase-order criteria provider as
 * a singleton service.
 */
using CYVIVO.Domain;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.WMS.Portal
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            Service.Register<PO.PtPurchaseOrderCriteriaProvider>(ServiceLifeStyle.Singleton);
        }

    }
}
