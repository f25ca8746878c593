/*
 * Defines the effect verification step, a blocking node whose task is assigned to the employee the
 * report controller returns as effect verifier. The report controller is resolved on first use and
 * then reused for arrival, execution and task generation. Both view groups fall back to fixed
 * default names when they are unset or empty. A process record is saved only when the input is a
 * trigger model.
 */
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.EfeectVerfication
{
    /// <summary>
    /// 效果验证
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "PDCA质量改进", Description = "效果验证", DisplayName = "效果验证", IconType = ActivityIconType._2, Outcomes = new string[] { OutcomeNames.Done })]
    public class EfeectVerfication : PanelBlockingActivity
    {

        // Backing field for lazy resolution. It stays null until the property below is first read.
        private PdcaReportWorkflowController pdcaReportWorkflowController;
        // The ??= operator resolves the controller once per instance and returns the cached one on
        // later reads.
        private PdcaReportWorkflowController _pdcaReportWorkflowController => pdcaReportWorkflowController ??= AppRuntime.Service.Resolve<PdcaReportWorkflowController>();
        #region 属性

        [ActivityInput(Label = "查看视图", UIHint = ActivityInputUIHints.SingleLine, DefaultValue = "WorkFlowEfeectVerficationReadonlyView", Order = -1)]
        public override string readonlyViewGroup
        {
            get
            {
                // A null or empty configured value falls back to the default read-only view name,
                // so clearing the input restores the default rather than producing an empty view.
                if (_readonlyViewGroup.IsNullOrEmpty())
                    return "WorkFlowEfeectVerficationReadonlyView";
                return _readonlyViewGroup;
            }
            set
            {
                _readonlyViewGroup = value;
            }
        }

        [ActivityInput(Label = "编辑视图", DefaultValue = "WorkFlowEfeectVerficationDetailsView", Order = -1)]
        public override string editViewGroup
        {
            get
            {
                // Same fallback as the read-only view: a null or empty value yields the default
                // details view name.
                if (_editViewGroup.IsNullOrEmpty())
                    return "WorkFlowEfeectVerficationDetailsView";
                return _editViewGroup;
            }
            set
            {
                _editViewGroup = value;
            }
        }

        [ActivityInput(Label = "处理人", UIHint = ActivityInputUIHints.OrgTree, Order = -1)]
        public override string handler { get; set; }

        // As the hint states, All waits until every handler has finished, while Any moves on once
        // one handler finishes.
        [ActivityInput(Label = "处理方式", DefaultValue = CYVIVO.WorkFlow.Core.ActivityProperty.ActivityPassType.All, UIHint = ActivityInputUIHints.Dropdown, OptionsProvider = typeof(CYVIVO.WorkFlow.Core.ActivityProperty.ActivityPassTypeOptionsProvider), Hint = "全部: 所有处理方式人处理完毕进入下一节点. 任何一个: 其中一个处理方式人处理完毕进入下一节点.", Order = -1)]
        public override CYVIVO.WorkFlow.Core.ActivityProperty.ActivityPassType passType { get; set; }

        [ActivityInput(Label = "列表视图", DefaultValue = false, UIHint = ActivityInputUIHints.Checkbox, Order = -1)]
        public override bool isListView { get; set; }

        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(CYVIVO.PDCA.Report.Improvement).FullName;

        #endregion


        // The task owner comes from the controller rather than from the handler input. That
        // employee is converted to the common employee type and passed to the workflow controller
        // together with this activity type's full name.
        protected override void GenerateFlowTask(ActivityExecutionContext context)
        {
            //生成流程的人处理任务

            Employee employee = _pdcaReportWorkflowController.GetEffectVerifier(context);

            CYVIVO.Common.Employees.Employee commonEmployee = AppRuntime.Service.Resolve<EmployeeController>().ChangeToCommonEmployee(employee);

            _workflowController.GenerateFlowTask(context, commonEmployee, this.GetType().FullName);
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            // Only trigger model input writes a "通过" record, carrying the trigger person and flow
            // task id. Other input writes no record.
            if (context.Input is CYVIVO.Common.WorkFlow.Models.TriggerModel triggerModel)
                SaveFlowProcessRecordWithMessage(context, "通过", triggerModel.TriggerPeople, triggerModel.FlowTaskId);
        }


        // On arrival, all work is delegated to the report controller.
        public override void OnArriveActivityExecute(ActivityExecutionContext context)
        {
            //流程到达执行
            _pdcaReportWorkflowController.ArriveEfeectVerficationActivityExecute(context);

        }

        // Execution is likewise delegated, so changes to this step's behaviour belong in the
        // controller.
        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            _pdcaReportWorkflowController.ExecuteEfeectVerfication(context);
        }
    }
}
