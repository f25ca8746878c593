/*
 * Routes two event-bus messages to ShippingOrderController. Remote work-feed SO events create
 * shipping orders, and call-material events update them. Neither is handled until Start runs on
 * the shared Instance.
 */
using CYVIVO.EventMessages.Shipment;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Shipment.Events
{
    /// <summary>
    /// 监听器
    /// </summary>
    public class RemoteSOEventListener
    {
        public static readonly RemoteSOEventListener Instance = new RemoteSOEventListener();
        /// <summary>
        /// 启动监听
        /// </summary>
        public void Start()
        {
            AppRuntime.EventBus.Subscribe<RemoteWorkFeedSOEvent>(this, (e) =>
            {
                AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrder(e);
            });

            AppRuntime.EventBus.Subscribe<EventMessages.CallMaterials.CallMaterialEvent>(this, (e) =>
            {
                AppRuntime.Service.Resolve<ShippingOrderController>().UpdateShippingOrder(e);
            });
        }
    }
}
