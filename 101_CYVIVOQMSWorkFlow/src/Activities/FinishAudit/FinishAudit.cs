/*
 * Final background step of the unqualified-audit workflow. It passes the execution context to a
 * lazily resolved UnqualifiedAuditController for the write-back work. Its process record is saved
 * as automatic handling with an empty person.
 */
namespace CYVIVO.QMS.WorkFlow.Activities.FinishAudit
{
	using Elsa.Services.Models;
	using CYVIVO.QMS.WorkFlow.Controller;
	using CYVIVO.WorkFlow.Core;
	using CYVIVO.WorkFlow.Core.Attributes;
	using CYVIVO.WorkFlow.Core.Enums;

    /// <summary>
    /// 回写单据节点
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "不合格审核", Description = "回写单据节点", DisplayName = "回写单据", IconType = ActivityIconType.Final)]
    public class FinishAudit : BackgroundActivity
    {
        private UnqualifiedAuditController unqualifiedAuditController;
        private UnqualifiedAuditController _unqualifiedAuditController
        {
            // Resolved from the application service container on first access and cached in the
            // field, so later calls on this instance reuse it.
            get => (unqualifiedAuditController ??= AppRuntime.Service.Resolve<UnqualifiedAuditController>());
        }

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            _unqualifiedAuditController.ExecuteFinishAudit(context);
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            SaveFlowProcessRecordWithMessage(context, "自动处理", "");
        }
    }
}
