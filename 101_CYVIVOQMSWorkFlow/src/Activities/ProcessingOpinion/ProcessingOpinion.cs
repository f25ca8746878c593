/*
 * Blocking handler node where the configured handlers give their processing opinion on a
 * FailedListAudit entity. The designer sets who handles it and whether all or any of them must
 * finish before the flow moves on. Execution is delegated to a lazily resolved
 * UnqualifiedAuditController. When a trigger arrives, the process record is saved as a pass with
 * the trigger person and flow task id.
 */
namespace CYVIVO.QMS.WorkFlow.Activities.ProcessingOpinion
{
    using Elsa.Attributes;
    using Elsa.Services.Models;
    using CYVIVO.WorkFlow.Core;
    using CYVIVO.WorkFlow.Core.Attributes;
    using CYVIVO.WorkFlow.Core.Enums;
    using CYVIVO.QMS.WorkFlow.Controller;
    using CYVIVO.Common.WorkFlow.Models;
    using CYVIVO.QMS.AuditFailedList;
    using CYVIVO.WorkFlow.Core.ActivityProperty;

    /// <summary>
    /// 处理意见节点
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "不合格审核", Description = "处理意见节点", DisplayName = "处理意见", IconType = ActivityIconType.Handler)]
    public class ProcessingOpinion : PanelBlockingActivity
    {
        private UnqualifiedAuditController unqualifiedAuditController;
        private UnqualifiedAuditController _unqualifiedAuditController
        {
            // Resolved from the service container once per activity instance and cached in the
            // field.
            get => (unqualifiedAuditController ??= AppRuntime.Service.Resolve<UnqualifiedAuditController>());
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [ActivityInput(Label = "处理人", UIHint = "org-tree")]
        public override string handler { get; set; }

        [ActivityInput(Label = "处理方式", UIHint = "dropdown", OptionsProvider = typeof(ActivityPassTypeOptionsProvider),
            Hint = "全部: 所有处理方式人处理完毕进入下一节点. 任何一个: 其中一个处理方式人处理完毕进入下一节点.")]
        public override ActivityPassType passType { get; set; }

        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(FailedListAudit).FullName;

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            _unqualifiedAuditController.ExecuteProcessingOpinion(context);
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            // Only a TriggerModel input saves a record; any other input leaves none.
            if (context.Input is TriggerModel model)
                SaveFlowProcessRecordWithMessage(context, "通过", model.TriggerPeople, model.FlowTaskId);
        }
    }
}
