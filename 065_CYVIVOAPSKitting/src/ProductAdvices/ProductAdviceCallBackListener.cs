/*
 * A singleton that, once Start is called, subscribes to DemandCallBackEvent on the event bus and
 * hands each event's DemandInfoList to ProductAdviceService.UpdateRawMaterialDate. Nothing is
 * subscribed until Start runs.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.Common;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Kitting.ProductAdvices
{
    public class ProductAdviceCallBackListener
    {
        public static readonly ProductAdviceCallBackListener Instance = new ProductAdviceCallBackListener();

        public void Start()
        {
            CallBackProductAdvice();
        }

        private void CallBackProductAdvice()
        {
            AppRuntime.EventBus.Subscribe<DemandCallBackEvent>(this, e =>
            {
                // The service is resolved on each event rather than once at subscription time.
                var productAdviceService = AppRuntime.Service.Resolve<ProductAdviceService>();

                productAdviceService.UpdateRawMaterialDate(e.DemandInfoList);
            });
        }
    }
}
