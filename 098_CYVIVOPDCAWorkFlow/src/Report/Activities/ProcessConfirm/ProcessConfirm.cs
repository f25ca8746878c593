/*
 * Defines the user-task workflow step in which verifiers confirm the progress of a PDCA report.
 * GenerateFlowTask asks the PDCA report controller for the verifiers and runs the arrive hook. It
 * then creates one task per verifier, converted to common employee records. Each submission
 * arrives as a ProcessConfirmModel. The submission's task is finished and recorded, and the step
 * stays suspended until the controller finds no open confirmation task. A turn-over forwards the
 * work through the same controller, keyed by the BillId workflow variable.
 */
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Design;
using Elsa.Services;
using Elsa.Services.Models;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.EventMessages.WorkFlows.QMS.PDCA;
using CYVIVO.PDCA.Common;
using CYVIVO.PDCA.Report;
using CYVIVO.PDCA.WorkFlow.Report.Activities.Bill;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Models;
using System.Linq;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.Domain;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.ProcessConfirm
{
    /// <summary>
    /// 过程确认
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "PDCA质量改进", Description = "过程确认", DisplayName = "过程确认", IconType = ActivityIconType.UserTask, Outcomes = new[] { OutcomeNames.Done })]
    public class ProcessConfirm : PanelBlockingActivity
    {
        #region 属性
        // Resolves the PDCA report controller on first access and caches it, so one instance
        // serves every call on this activity object.
        private PdcaReportWorkflowController _pdcaReportWorkflowController
        {
            get
            {
                if (pdcaReportWorkflowController == null)
                    return pdcaReportWorkflowController = AppRuntime.Service.Resolve<PdcaReportWorkflowController>();
                else
                    return pdcaReportWorkflowController;
            }
        }
        private PdcaReportWorkflowController pdcaReportWorkflowController;

        /// <summary>
        /// 查看视图
        /// </summary>
        [ActivityInput(Label = "查看视图", UIHint = ActivityInputUIHints.SingleLine, DefaultValue = "WorkFlowProcessConfirmReadonlyView", Order = -1)]
        public override string readonlyViewGroup
        {
            get
            {
                // A null or empty configured value falls back to the default read-only view name.
                return _readonlyViewGroup.IsNullOrEmpty() ? "WorkFlowProcessConfirmReadonlyView" : _readonlyViewGroup;

            }
            set
            {
                _readonlyViewGroup = value;
            }
        }

        /// <summary>
        /// 编辑视图
        /// </summary>
        [ActivityInput(Label = "编辑视图",  DefaultValue = "WorkFlowProcessConfirmDetailsView", Order = -1)]
        public override string editViewGroup
        {
            get
            {
                // An empty value yields the default details view, the same fallback as the
                // read-only view.
                return _editViewGroup.IsNullOrEmpty() ? "WorkFlowProcessConfirmDetailsView" : _editViewGroup;
            }
            set
            {
                _editViewGroup = value;
            }
        }
        /// <summary>
        /// 处理人
        /// </summary>
        [ActivityInput(Label = "处理人", UIHint = CyvivoActivityInputUIHints.OrgTree, Order = -1)]
        public override string handler { get; set; }

        /// <summary>
        /// 处理方式
        /// </summary>
        [ActivityInput(Label = "处理方式", DefaultValue = ActivityPassType.All, UIHint = ActivityInputUIHints.Dropdown, OptionsProvider = typeof(ActivityPassTypeOptionsProvider), Hint = "全部: 所有处理方式人处理完毕进入下一节点. 任何一个: 其中一个处理方式人处理完毕进入下一节点.", Order = -1)]
        public override ActivityPassType passType { get; set; }

        /// <summary>
        /// 实体类型
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)] public override string entityTypeName { get; set; } = typeof(Improvement).FullName;
        #endregion
        #region 方法
        protected override void GenerateFlowTask(ActivityExecutionContext context)
        {
            // The verifiers are fetched before the arrive hook runs, so the list is taken from the
            // state before ArriveProcessConfirmActivityExecute is called.
            var personList = _pdcaReportWorkflowController.GetProcessConfirmVerifier(context);
            // Unlike the countermeasure step, this activity calls its arrive hook from task
            // generation itself.
            OnArriveActivityExecute(context);

            var employeeController = AppRuntime.Service.Resolve<EmployeeController>();
            // Each verifier becomes one flow task, tagged with this activity's full type name.
            _workflowController.GenerateFlowTasks(
                context,
                personList.Select(p => employeeController.ChangeToCommonEmployee(p)).AsEntityList(),
                GetType().FullName);
        }

        protected override IActivityExecutionResult OnExecuteInternal(ActivityExecutionContext context)
        {
            // Any input that is not a ProcessConfirmModel, including none, leaves the step waiting
            // with no side effects.
            var task = context.Input as ProcessConfirmModel;
            if (task == null)
            {
                return Suspend();
            }
            OnActivityExecute(context);
            // Only the submitted task is finished, so the check below looks at the tasks that
            // remain afterwards.
            _workflowController.FinishFlowTask(context, task.FlowTaskId);
            SaveFlowProcessRecord(context);
            // The step completes with the Done outcome only when no to-do or in-progress
            // confirmation task remains. Otherwise it suspends until the other verifiers submit.
            if (!_pdcaReportWorkflowController.ExistProcessConfirmToDoOrDoingTask(context, task))
            {
                OnFinishExecute(context);
                return Done();
            }
            else
            {
                return Suspend();
            }
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            // Writes a passed record only for TriggerModel inputs, using the trigger person and
            // the task id; other inputs save nothing.
            if (context.Input is TriggerModel model)
            {
                SaveFlowProcessRecordWithMessage(context, "通过", model.TriggerPeople, model.FlowTaskId);
            }
        }
      public override void OnArriveActivityExecute(ActivityExecutionContext context)
        {
            _pdcaReportWorkflowController.ArriveProcessConfirmActivityExecute(context);
        }
        #endregion
        protected override void OnTrun(ActivityExecutionContext context, TrunInput input, string activityTypeName, string activityType)
        {
            var billId = context.GetVariable("BillId");
            // Acts only when BillId is a boxed double; any other value or a missing variable makes
            // the turn-over a no-op here.
            if (billId is double)
            {
                var id = (double)billId;
                // Forwards the bill id, the current identity and the target person to the PDCA
                // controller.
                AppRuntime.Service.Resolve<PdcaReportWorkflowController>().PdcaProcessConfirmTrun(id, AppRuntime.IdentityId, input.TrunToPeopleId);
            }
        }
    }
}
