/*
 * Subscribes a shared listener instance to the event bus, so that each
 * StorageInsp2DeliveryNoteEvent is passed to DeliveryNoteController.StorageInsp2DeliveryNote.
 */
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.Deliverys;

namespace CYVIVO.WMS.Shipment.Events
{
    /// <summary>
    /// 货检处理-出货检拆分单处理完毕时(PDA)，产生送货单
    /// </summary>
    public class StorageInsp2DeliveryNoteEventListener
    {
        /// <summary>
        /// 货检处理-出货检拆分单处理完毕时(PDA)，产生送货单实例
        /// </summary>
        public static readonly StorageInsp2DeliveryNoteEventListener Instance = new StorageInsp2DeliveryNoteEventListener();

        /// <summary>
        /// 开启出货检拆分单产生送货单事件监听
        /// </summary>
        public void Start()
        {
            // No handler is registered until Start is called on the instance.
            AppRuntime.EventBus.Subscribe<StorageInsp2DeliveryNoteEvent>(this, e =>
            {
                // The controller is resolved through the service container inside the handler, on
                // each event, rather than held by the listener.
                var ctl = AppRuntime.Service.Resolve<DeliveryNoteController>();
                ctl.StorageInsp2DeliveryNote(e);
            });
        }
    }
}
