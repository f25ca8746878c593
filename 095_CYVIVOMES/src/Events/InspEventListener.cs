/*
 * Subscribes InspController work to two WIP events on the application event bus once Start is
 * called. A collected event leads to inspection records followed by first inspections; a finished
 * event leads to a storage barcode. Each handler starts a background task and returns at once.
 */
using CYVIVO.MES.WIP;
using CYVIVO.Services;
using CYVIVO.Threading;
using System;
using System.Threading.Tasks;

namespace CYVIVO.MES.Events
{
    public class InspEventListener
    {
        public static InspEventListener Instance { get; } = new InspEventListener();
        public void Start()
        {
            AppRuntime.EventBus.Subscribe<WipCollectedEvent>(this, new Action<WipCollectedEvent>((eventdata) =>
            {
                // Task.Run moves the work off the publishing thread, and WithCurrentThreadContext
                // carries the current thread context into the task.
                Task.Run(AsyncHelper.WithCurrentThreadContext(() =>
                {
                    // Both calls run one after the other in the same task, so first inspections
                    // are created only after CreateInspRecords returns.
                    AppRuntime.Service.Resolve<InspController>().CreateInspRecords(eventdata);
                    AppRuntime.Service.Resolve<InspController>().CreateFirstInsps(eventdata);
                }));
            }));
            AppRuntime.EventBus.Subscribe<WipFinishedEvent>(this, new Action<WipFinishedEvent>((eventdata) =>
            {
                Task.Run(AsyncHelper.WithCurrentThreadContext(() =>
                {
                    AppRuntime.Service.Resolve<InspController>().CreateStorageBarcode(eventdata);
                }));
            }));
        }
    }
}
