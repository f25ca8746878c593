/*
 * Start registers handlers for the processing-opinion-done and finish-audit-done workflow events;
 * each handler resolves RecheckInspBillController per event and passes the event to its matching
 * method.
 */
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;

namespace CYVIVO.Recheck.RecheckInspBills.WorkFlows
{
    public class RecheckInspBillAuditEventListener
    {
        public static RecheckInspBillAuditEventListener Instance { get; set; } = new RecheckInspBillAuditEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>(this, e => AppRuntime.Service.Resolve<RecheckInspBillController>().ProcessingOpinionDoneHandle(e));
            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>(this, e => AppRuntime.Service.Resolve<RecheckInspBillController>().FinishAuditDoneHandle(e));
        }
    }
}
