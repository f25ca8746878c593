/*
 * At module initialization, requests for ProductBomController resolve to ProductBomElecController,
 * with a new instance created per resolution.
 */
using CYVIVO.Modules;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Elec.Items.ProductBoms;
using CYVIVO.Services;

namespace CYVIVO.Elec.Items
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<ProductBomController, ProductBomElecController>(ServiceLifeStyle.Transient);
        }
    }
}
