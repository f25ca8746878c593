/*
 * Routes workflow events for completed processing opinions and finished audits to
 * ShippingInspBillController's handlers once Start is called.
 */
using CYVIVO.EventMessages.WorkFlows;
using CYVIVO.EventMessages.WorkFlows.QMS;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.ManagedProperty;

namespace CYVIVO.OQC.ShippingInspBills.WorkFlows
{
    public class ShippingBillAuditEventListener
    {
        /// <summary>
        /// Shared default instance; it also becomes the subscriber passed to the event bus when
        /// Start runs on it.
        /// </summary>
        public static ShippingBillAuditEventListener Instance { get; set; } = new ShippingBillAuditEventListener();

        public void Start()
        {
            // The controller is resolved when each event arrives, not when subscribing.
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>
             (
                this,
                (e => AppRuntime.Service.Resolve<ShippingInspBillController>().ProcessingOpinionDoneHandle(e))
            );
            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>
             (
                 this,
                 (e => AppRuntime.Service.Resolve<ShippingInspBillController>().FinishAuditDoneHandle(e))
             );
        }
    }
}
