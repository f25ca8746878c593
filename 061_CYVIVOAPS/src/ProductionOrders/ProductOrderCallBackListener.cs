/*
 * A single shared listener subscribes to demand callback events on the event bus. Each event's
 * demand list is handed to both the product-order and process-tech-order controllers to update raw
 * material dates.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using System;

namespace CYVIVO.APS.ProductionOrders
{
    using CYVIVO.Services;
    using CYVIVO.Events;
    public class ProductOrderCallBackListener
    {
        public static readonly ProductOrderCallBackListener Instance = new ProductOrderCallBackListener();

        public void Start()
        {
            CallBackProductOrder();
        }

        private void CallBackProductOrder()
        {
            AppRuntime.EventBus.Subscribe(this, new Action<DemandCallBackEvent>(e =>
            {
                // Product orders are updated before process-tech orders, both from the same list,
                // within one handler call.
                AppRuntime.Service.Resolve<ProductOrderController>().UpdateRawMaterialDate(e.DemandInfoList);
                AppRuntime.Service.Resolve<CYVIVO.APS.ProcessTechOrders.ProcessTechOrderController>().UpdateRawMaterialDate(e.DemandInfoList);
            })
            );
        }
    }
}
