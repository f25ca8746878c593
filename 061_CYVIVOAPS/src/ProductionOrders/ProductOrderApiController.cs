/*
 * Implements the product-order message interface. Most calls are forwarded to a controller
 * resolved from the runtime service container on each call. Advice upload instead builds a handle
 * over the given advice ids and drives it through three steps.
 */
using System.Collections.Generic;
using CYVIVO.APS.MRP.DemandManagements;

namespace CYVIVO.APS.ProductionOrders
{
    using global::CYVIVO.EventMessages.APS.ProductOrders;
    using CYVIVO.APS.Common;
    using System.Collections.Generic;

    public class ProductOrderApiController : CYVIVO.DomainController, CYVIVO.EventMessages.APS.ProductOrders.IProductOrder
    {
        public IReadOnlyList<string> GetProductOrderNos(int qty)
        {
            return AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderNos(qty);
        }

        public string UploadAdvicesToOrders(List<double> adviceIds)
        {
            var handle = new ProductOrderHandle.UploadProductAdvicesHandle(adviceIds);
            // The handle is driven in a fixed order: Init, then ValidAndFill, then Upload.
            // Upload's string result is returned unchanged to the caller.
            handle.Init();
            handle.ValidAndFill();
            return handle.Upload();
        }

        public List<string> GetSaleOrdersToClear()
        {
            return AppRuntime.Service.Resolve<DemandManagementController>().GetSaleOrdersToClear();
        }

        public List<string> GetProOrderCodesToClear()
        {
            return AppRuntime.Service.Resolve<ProductOrderController>().GetProOrderCodesToClear();
        }
    }
}
