/*
 * Panel activity that waits for people to act. Execution creates flow tasks for the configured
 * handler and then suspends. A later resume either transfers the task, rejects to other activities
 * or completes through OnExecuteInternal. On completion, passType decides whether to keep waiting
 * for other handlers' open tasks (All) or to close the rest and move on (Any).
 */
using CYVIVO.WorkFlow.Core.ActivityProperty;
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Models;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 已交互节点 
    /// 阻塞业务节点
    /// 通知人工交互, 一般作为扩展基类使用
    /// </summary>
    public class PanelBlockingActivity : PanelActivity
    {
        /// <summary>
        /// Passed as-is to GenerateFlowTasks, and overwritten with the transfer target on a Trun
        /// resume.
        /// </summary>
        [ActivityInput(Label = "处理人", UIHint = "org-tree")]

        public virtual string handler { get; set; }

        [ActivityInput(Label = "处理方式", DefaultValue = ActivityPassType.All, UIHint = ActivityInputUIHints.Dropdown, OptionsProvider = typeof(ActivityPassTypeOptionsProvider), Hint = "全部: 所有处理方式人处理完毕进入下一节点. 任何一个: 其中一个处理方式人处理完毕进入下一节点.")]

        public virtual ActivityPassType passType { get; set; }

        private CYVIVO.WorkFlow.WorkFlowInstances.WorkFlowTaskController flowTaskController = null;
        private CYVIVO.WorkFlow.WorkFlowInstances.WorkFlowTaskController _flowTaskController
        {
            get
            {
                if (flowTaskController == null)
                {
                    return flowTaskController = AppRuntime.Service.Resolve<CYVIVO.WorkFlow.WorkFlowInstances.WorkFlowTaskController>();
                }
                return flowTaskController;
            }
        }

        protected override IActivityExecutionResult OnExecute(ActivityExecutionContext context)
        {
            ResetCurrentIngOrg(context);
            // Here the reject-arrival hook runs before the arrive hook, the reverse of
            // PanelAutoPassActivity.
            if (context.Input is RejectArriveInput)
            {
                var rejectArriveInput = (RejectArriveInput)context.Input;
                this.RejectArrive(context, rejectArriveInput);
            }
            this.OnArriveActivityExecute(context);
            this.GenerateFlowTask(context);
            // Suspend blocks the workflow until it is resumed with trigger, transfer or reject
            // input.
            return this.Suspend();
        }
        protected virtual void GenerateFlowTask(ActivityExecutionContext context)
        {
            // Passes this activity's full type name along with the handler; the method is virtual
            // so subclasses can change how tasks are created.
            _workflowController.GenerateFlowTasks(context, this.handler, this.GetType().FullName);
        }

        protected override IActivityExecutionResult OnResume(ActivityExecutionContext context)
        {
            ResetCurrentIngOrg(context);
            if (context.Input is TrunInput)
            {
                var input = (TrunInput)context.Input;
                // 把发起转办时设置的转办人编辑回去, 
                this.handler = input.TrunToPeople;
                // The record uses the display name when set, otherwise the blueprint name; both
                // are null if the blueprint is missing.
                return this.Trun(context, input, context.ActivityBlueprint?.DisplayName ?? context.ActivityBlueprint?.Name, this.GetType().FullName);
            }
            else if (context.Input is RejectInput)
            {
                var input = (RejectInput)context.Input;
                return this.Reject(context, input, context.ActivityBlueprint?.DisplayName ?? context.ActivityBlueprint?.Name, this.GetType().FullName, this);
            }
            // Any other input, such as a TriggerModel, goes through the normal completion path.
            return this.OnExecuteInternal(context);
        }



        protected override IActivityExecutionResult ReturnResult(ActivityExecutionContext context)
        {
            var vb = context.GetCyvivoVariable<VariableBase>();
            // Sets the ambient org from the workflow variables before tasks are queried.
            AppRuntime.InvOrg = vb.InvOrgId;
            var existToDoOrDoingTask = false;
            // Only trigger input checks for open tasks; with any other input the flag stays false,
            // so an All activity completes.
            if (context.Input is TriggerModel)
            {
                TriggerModel triggerModel = ((TriggerModel)context.Input);
                existToDoOrDoingTask = _flowTaskController
                    .ExistToDoOrDoingTask(vb.FlowInstanceId, context.ActivityId, triggerModel.FlowTaskId);
            }
            // Example with handlers A and B under All: A passes while B's task is still open, so
            // the activity suspends; when B passes none remain and it returns Done. Under Any, the
            // first pass finishes the remaining to-do or in-progress tasks of this activity and
            // completes.
            if (this.passType == ActivityPassType.All && existToDoOrDoingTask)
            {
                return this.Suspend();
            }
            else if (this.passType == ActivityPassType.Any)
            {
                this._workflowController.FinishToDoOrDoingFlowTaskInActivitiId(context);
            }
            return this.Done();
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            // Records 通过 with the triggering person and task id only for trigger input; other
            // inputs write no record.
            if (context.Input is TriggerModel)
            {
                var triggerModel = context.Input as TriggerModel;
                this.SaveFlowProcessRecordWithMessage(context, "通过", triggerModel.TriggerPeople, triggerModel.FlowTaskId);
            }
        }
    }
}
