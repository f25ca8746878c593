/*
 * Routes two audit workflow events from the application event bus to OobInspBillController
 * handlers once Start is called.
 */
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;

namespace CYVIVO.OQC.OobInspBills.WorkFlows
{
    public class OobInspBillAuditEventListener
    {
        public static OobInspBillAuditEventListener Instance { get; set; } = new OobInspBillAuditEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>(this, e =>
            {
                // The controller is resolved on each event, not once at subscription.
                this.Resolve<OobInspBillController>().ProcessingOpinionDoneHandle(e);
            });

            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>(this, e =>
            {
                this.Resolve<OobInspBillController>().FinishAuditDoneHandle(e);
            });
        }
    }
}
