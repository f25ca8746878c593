/*
 * Forwards two workflow events to PatrolInspBillController. Start subscribes both handlers on the
 * application event bus, and each handler resolves the controller from the service container when
 * its event arrives.
 */
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.PQC;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base;
using System;

namespace CYVIVO.PQC.PatrolInspBills.WorkFlows
{
    public class PatrolInspBillAuditEventListener
    {
        /// <summary>
        /// Static with a public setter, so the shared instance can be replaced before Start is
        /// called.
        /// </summary>
        public static PatrolInspBillAuditEventListener Instance { get; set; } = new PatrolInspBillAuditEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>(this, (e) =>
            {
                AppRuntime.Service.Resolve<PatrolInspBillController>().ProcessingOpinionDoneHandle(e);
            });
            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>(this, (e) =>
            {
                AppRuntime.Service.Resolve<PatrolInspBillController>().FinishAuditDoneHandle(e);
            });
        }

    }
}
