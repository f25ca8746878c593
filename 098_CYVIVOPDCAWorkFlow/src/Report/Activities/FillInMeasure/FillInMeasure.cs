/*
 * Defines the user-task workflow step in which responsible people fill in countermeasures for a
 * PDCA report. When tasks are generated, the PDCA report controller supplies the responsible
 * employees, who are converted to common employee records and handed to the inherited workflow
 * controller. Each submission arrives as the execution input. OnExecuteInternal finishes that
 * submission's task, records it, and keeps the activity suspended until the PDCA controller
 * reports no open countermeasure task. A turn-over forwards the work to another person through the
 * same controller, keyed by the BillId workflow variable.
 */
using CYVIVO.Common;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.EventMessages.WorkFlows.QMS.PDCA;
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
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services;
using Elsa.Services.Models;
using Elsa.Design;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.FillInMeasure
{
    /// <summary>
    /// 对策措施实施
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "PDCA质量改进", Description = "填写对策", DisplayName = "填写对策", IconType = ActivityIconType.UserTask, Outcomes = new[] { OutcomeNames.Done })]
    public class FillInMeasure : PanelBlockingActivity
    {
        #region 属性
        // Resolves the PDCA report controller from the service container on first access and
        // caches it in the backing field, so later calls on the same activity instance reuse that
        // instance.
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
        [ActivityInput(Label = "查看视图", UIHint = ActivityInputUIHints.SingleLine, DefaultValue = "WorkFlowFillInMeasureReadonlyView", Order = -1)]
        public override string readonlyViewGroup
        {
            get
            {
                // A null or empty configured value falls back to the default view name, so
                // clearing the field restores the default instead of leaving the step without a
                // read-only view.
                return _readonlyViewGroup.IsNullOrEmpty() ? "WorkFlowFillInMeasureReadonlyView" : _readonlyViewGroup;

            }
            set
            {
                _readonlyViewGroup = value;
            }
        }

        /// <summary>
        /// 编辑视图
        /// </summary>
        [ActivityInput(Label = "编辑视图", DefaultValue = "WorkFlowFillInMeasureDetailsView", Order = -1)]
        public override string editViewGroup
        {
            get
            {
                // Same fallback as the read-only view: an empty value yields the default details
                // view.
                return _editViewGroup.IsNullOrEmpty() ? "WorkFlowFillInMeasureDetailsView" : _editViewGroup;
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

        /// <summary>
        /// 列表视图
        /// </summary>
        [ActivityInput(Label = "列表视图", DefaultValue = false, UIHint = ActivityInputUIHints.CheckBox, Order = -1)]
        public override bool isListView { get; set; }

        #endregion
        #region 方法
        protected override void GenerateFlowTask(ActivityExecutionContext context)
        {
            // The PDCA controller chooses the responsible people from the execution context; the
            // configured handler property is not read on this path.
            var personList = _pdcaReportWorkflowController.GetFillInMeasureResponsible(context);

            var employeeController = AppRuntime.Service.Resolve<EmployeeController>();
            // Tasks are created from the converted employee list and tagged with this activity's
            // full type name.
            _workflowController.GenerateFlowTasks(
                context,
                personList.Select(p => employeeController.ChangeToCommonEmployee(p)).AsEntityList(),
                GetType().FullName);
        }

        protected override IActivityExecutionResult OnExecuteInternal(ActivityExecutionContext context)
        {
            // Only a FillInMeasureModel counts as a submission; any other input, including none,
            // keeps the step waiting with no side effects.
            var task = context.Input as FillInMeasureModel;
            if (task == null)
            {
                return Suspend();
            }
            // The hook runs first, then this submission's task is finished, so the process record
            // and the remaining-task check both come after that task is closed.
            OnActivityExecute(context);
            _workflowController.FinishFlowTask(context, task.FlowTaskId);
            SaveFlowProcessRecord(context);

            // Done is returned only when the controller finds no to-do or in-progress
            // countermeasure task left for this input; otherwise the step stays suspended for the
            // other handlers.
            if (!_pdcaReportWorkflowController.ExistFillInMeasureToDoOrDoingTask(context, task))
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
            // A record is written only when the input is a TriggerModel, using its trigger person
            // and task id; other inputs save nothing.
            if (context.Input is TriggerModel model)
            {
                SaveFlowProcessRecordWithMessage(context, "通过", model.TriggerPeople, model.FlowTaskId);
            }
        }
public override void OnArriveActivityExecute(ActivityExecutionContext context)
        {
            _pdcaReportWorkflowController.ArriveFillInMeasureActivityExecute(context);
        }
        #endregion
        protected override void OnTrun(ActivityExecutionContext context, TrunInput input, string activityTypeName, string activityType)
        {
            // The turn-over is forwarded only when BillId is stored as a double; a missing
            // variable or a value of another type skips it silently.
            var billId = context.GetVariable("BillId");
            if (billId is double)
            {
                var id = (double)billId;
                // Passes the bill id, the current identity and the target person to the PDCA
                // controller.
                AppRuntime.Service.Resolve<PdcaReportWorkflowController>().PdcaMeasureTrun(id, AppRuntime.IdentityId, input.TrunToPeopleId);
            }
        }
    }
}
