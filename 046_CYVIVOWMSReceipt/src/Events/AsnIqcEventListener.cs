/*
 * Singleton listener: after Start, each IqcBillEvent published on the event bus is passed to
 * AsnIqcInspectionController.UpdateAsnIqc.
 */
using CYVIVO.EventMessages;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Receipt.Events
{
    public class AsnIqcEventListener
    {
        public static readonly AsnIqcEventListener Instance = new AsnIqcEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe<IqcBillEvent>(this, e =>
            {
                AppRuntime.Service.Resolve<AsnIqcInspectionController>().UpdateAsnIqc(e);
            });
        }
    }
}
