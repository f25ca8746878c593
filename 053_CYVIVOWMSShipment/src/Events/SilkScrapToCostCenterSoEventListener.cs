/*
 * Subscribes a shared listener instance to the event bus, so that each
 * SilkScrapToCostCenterSoEvent is handed to ShippingOrderController.CreateCostCenterSo.
 */
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Events
{
    /// <summary>
    /// 刀网废料到成本中心出库单事件监听
    /// </summary>
    public class SilkScrapToCostCenterSoEventListener
    {
        /// <summary>
        /// 刀网废料到成本中心出库单事件监听实例
        /// </summary>
        public static readonly SilkScrapToCostCenterSoEventListener Instance = new SilkScrapToCostCenterSoEventListener();

        /// <summary>
        /// 开启刀网废料到成本中心出库单事件监听
        /// </summary>
        public void Start()
        {
            AppRuntime.EventBus.Subscribe<SilkScrapToCostCenterSoEvent>(this, e =>
            {
                // The controller is resolved inside the handler, once per event, rather than once
                // when Start runs.
                var ctl = AppRuntime.Service.Resolve<ShippingOrderController>();
                ctl.CreateCostCenterSo(e);
            });
        }
    }
}
