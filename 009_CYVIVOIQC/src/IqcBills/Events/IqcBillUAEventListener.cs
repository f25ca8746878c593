/*
 * Connects unqualified-audit workflow events to IqcBillController. Start subscribes handlers for
 * the processing-opinion-done and finish-audit-done events, and each handler resolves the
 * controller anew on every event. No handler is attached until Start is called.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Core.Common;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;

namespace CYVIVO.IQC.IqcBills.Events
{
    /// <summary>
    /// IQC单据不合格品处理完成的事件监听
    /// </summary>
    public class IqcBillUAEventListener
    {
        /// <summary>
        /// A settable static instance, so the shared listener can be replaced before Start is
        /// called on it.
        /// </summary>
        public static IqcBillUAEventListener Instance { get; set; } = new IqcBillUAEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>(this, e =>
            {
                AppRuntime.Service.Resolve<IqcBillController>().ProcessingOpinionDoneHandle(e);
            });
            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>(this, e =>
            {
                AppRuntime.Service.Resolve<IqcBillController>().FinishAuditDoneHandle(e);
            });
        }
    }

}
