/*
 * Relays three message types from the application event bus to EdgeWipController once Start is
 * called. Work order info, print barcode info and packing barcode info each go to their own
 * CreateAndPublish method. Every handler wraps the call in Task.Run with the current thread
 * context, so the bus publisher does not wait for the create-and-publish step.
 */
using Newtonsoft.Json;
using CYVIVO.Core.DispatchTasks;
using CYVIVO.EventMessages.MES.Barcodes;
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.MES.Edge;
using CYVIVO.Services;
using System;
using System.Threading.Tasks;
using CYVIVO.Threading;

namespace CYVIVO.MES.Events
{
    public class WoInfoEventListener
    {
        /// <summary>
        /// One shared instance; Start on it is what registers the handlers, and it is passed as the
        /// subscriber to each Subscribe call.
        /// </summary>
        public static WoInfoEventListener Instance { get; } = new WoInfoEventListener();
        public void Start()
        {
            //WorkOrderInfo
            AppRuntime.EventBus.Subscribe<WorkOrderInfo>(this, new Action<WorkOrderInfo>((eventdata) =>
            {
                Task.Run(AsyncHelper.WithCurrentThreadContext(() =>
                {
                    // The controller is resolved from the service container inside the task on
                    // every event rather than held by the listener.
                    AppRuntime.Service.Resolve<EdgeWipController>().CreateAndPublishWipWoInfo(eventdata);
                }));
            }));

            //PrintBarcodeInfo
            AppRuntime.EventBus.Subscribe<PrintBarcodeInfo>(this, new Action<PrintBarcodeInfo>((eventdata) =>
            {
                Task.Run(AsyncHelper.WithCurrentThreadContext(() =>
                {
                    // Same pattern as the work-order handler: resolve, then create and publish,
                    // all off the publishing thread.
                    AppRuntime.Service.Resolve<EdgeWipController>().CreateAndPublishWipBarcodeInfo(eventdata);
                }));
            }));

            //PackingBarcodeInfo
            AppRuntime.EventBus.Subscribe<PackingBarcodeInfo>(this, new Action<PackingBarcodeInfo>((eventdata) =>
            {
                Task.Run(AsyncHelper.WithCurrentThreadContext(() =>
                {
                    // Packing barcode messages go to a separate controller method from print
                    // barcode messages, though both reach the same controller type.
                    AppRuntime.Service.Resolve<EdgeWipController>().CreateAndPublishWipPackCodeInfo(eventdata);
                }));
            }));
        }
    }
}
