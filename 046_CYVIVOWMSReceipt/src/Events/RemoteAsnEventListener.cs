/*
 * Singleton listener: after Start, each ProductToAsnEvent from the event bus is turned into an ASN
 * through AsnController.CreateAsn.
 */
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Receipt.Events
{
    public class RemoteAsnEventListener
    {
        public static readonly RemoteAsnEventListener Instance = new RemoteAsnEventListener();
        public void Start()
        {
            AppRuntime.EventBus.Subscribe<ProductToAsnEvent>(this, e =>
            {
                AppRuntime.Service.Resolve<AsnController>().CreateAsn(e);
            });
        }
    }
}
