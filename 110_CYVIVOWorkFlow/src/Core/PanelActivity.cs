/*
 * Base for panel activities. It exposes designer inputs for entity type, read-only and edit view
 * groups, list mode and display order, and provides the shared transfer (Trun), reject and
 * reject-arrival flows. Each flow calls a controller and then a virtual On... hook that is empty
 * here, so subclasses add behavior by overriding the hooks. OnExecuteInternal is the shared
 * completion path, and subclasses choose its final result by overriding ReturnResult.
 */
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.WorkFlow.Controller;
using CYVIVO.WorkFlow.Models;
using Elsa.Services;
using Elsa.Services.Models;
using Newtonsoft.Json;
using NodaTime;
using CYVIVO.Services;
using System.Linq.Expressions;
using CYVIVO.WorkFlow.Core.ActivityProperty;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 已交互节点 
    /// 系统自动触发 非阻塞业务节点
    /// </summary>
    public class PanelActivity : CyvivoActivityBase
    {
        /// <summary>
        /// Backing fields for the view group properties; a null or empty value makes the getter
        /// fall back to a built-in default name.
        /// </summary>
        protected string _readonlyViewGroup;
        protected string _editViewGroup;

        /// <summary>
        /// Order -1 places these inputs ahead of inputs left at the default order in the designer.
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public virtual string entityTypeName { get; set; }

        [ActivityInput(Label = "查看视图", UIHint = ActivityInputUIHints.SingleLine, DefaultValue = "WorkFlowReadonlyView", Order = -1)]

        public virtual string readonlyViewGroup
        {
            get
            {
                // Falls back when the value is unset or empty, so a blank designer value still
                // yields WorkFlowReadonlyView, matching the declared DefaultValue.
                if (_readonlyViewGroup.IsNullOrEmpty())
                {
                    return "WorkFlowReadonlyView";
                }
                return _readonlyViewGroup;
            }
            set { _readonlyViewGroup = value; }
        }

        [ActivityInput(Label = "编辑视图", DefaultValue = "WorkFlowDetailsView", Order = -1)]

        public virtual string editViewGroup
        {
            get
            {
                // Same fallback as the read-only view: null or empty yields WorkFlowDetailsView.
                if (_editViewGroup.IsNullOrEmpty())
                {
                    return "WorkFlowDetailsView";
                }
                return _editViewGroup;
            }
            set { _editViewGroup = value; }
        }

        [ActivityInput(Label = "列表视图", DefaultValue = false, UIHint = ActivityInputUIHints.Checkbox, Order = -1)]

        public virtual bool isListView { get; set; } = false;

        [ActivityInput(Label = "节点显示顺序", DefaultValue = null, UIHint = ActivityInputUIHints.SingleLine)]

        public virtual double? displayIndex { get; set; }

        #region Controller

        /// <summary>
        /// Resolved lazily from AppRuntime.Service on first access and then cached in this field
        /// for the life of the activity instance.
        /// </summary>
        private ITrunController trunController;

        public ITrunController _trunController
        {
            get
            {
                if (trunController == null)
                {
                    // The assignment inside the return stores the resolved instance, so later
                    // reads skip resolution.
                    return trunController = AppRuntime.Service.Resolve<ITrunController>();
                }
                return trunController;
            }
        }

        private IRejectController rejectController;

        public IRejectController _rejectController
        {
            get
            {
                if (rejectController == null)
                {
                    return rejectController = AppRuntime.Service.Resolve<IRejectController>();
                }
                return rejectController;
            }
        }

        #endregion

        /// <summary>
        /// 转办
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <param name="activityTypeName"></param>
        /// <param name="activityType"></param>
        /// <returns></returns>
        public IActivityExecutionResult Trun(ActivityExecutionContext context, TrunInput input, string activityTypeName, string activityType)
        {
            // Hands the task id, the target person id and the reason to the transfer controller
            // before the hook runs.
            AppRuntime.Service.Resolve<ITrunController>()
                .Trun(input.FlowTaskId, input.TrunToPeopleId, input.Reason);
            this.OnTrun(context, input, activityTypeName, activityType);
            // Suspend keeps the activity blocked after a transfer, so the workflow waits for the
            // new handler instead of moving on.
            return this.Suspend();
        }

        protected virtual void OnTrun(ActivityExecutionContext context, TrunInput input, string activityTypeName, string activityType)
        {

        }

        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <param name="activityTypeName"></param>
        /// <param name="activityType"></param>
        /// <param name="activity"></param>
        /// <returns></returns>
        protected IActivityExecutionResult Reject(ActivityExecutionContext context, RejectInput input, string activityTypeName, string activityType, Activity activity)
        {
            // The controller reject runs first, then the hook; Schedule(input.Activities) then
            // sends execution to the activities carried in the input.
            this._rejectController.Reject(context, input, activityTypeName, activityType, activity);
            this.OnReject(context, input, activityTypeName, activityType, activity);
            return this.Schedule(input.Activities);
        }

        protected virtual void OnReject(ActivityExecutionContext context, RejectInput input, string activityTypeName, string activityType, Activity activity)
        {

        }

        /// <summary>
        /// 驳回到此节点
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        protected void RejectArrive(ActivityExecutionContext context, RejectArriveInput input)
        {
            // Only dispatches to the overridable hook; callers invoke it when the incoming input
            // is a RejectArriveInput.
            this.OnRejectArrive(context, input);
        }

        protected virtual void OnRejectArrive(ActivityExecutionContext context, RejectArriveInput input)
        {

        }

        /// <summary>
        /// 保存 流程操作记录
        /// </summary>
        /// <param name="context"></param>
        protected void SaveFlowProcessRecordWithMessage(ActivityExecutionContext context, string message, string processors = "", double? flowTaskId = null)
        {
            this._workflowController.GenerateAndSaveFlowProcessRecord(context, message, processors, flowTaskId, false);
        }

        protected virtual IActivityExecutionResult OnExecuteInternal(ActivityExecutionContext context)
        {
            OnActivityExecute(context);
            // Only trigger input carries a task id, and a FlowTaskId of 0 means there is no task
            // to finish, so FinishFlowTask is skipped.
            if (context.Input is TriggerModel)
            {
                var flowTaskId = ((TriggerModel)context.Input).FlowTaskId;
                if (flowTaskId != 0)
                {
                    this._workflowController.FinishFlowTask(context, flowTaskId);
                }
            }

            // The triggering task is passed to FinishFlowTask before the record is saved and
            // before ReturnResult runs, so result logic runs after that call.
            SaveFlowProcessRecord(context);
            OnFinishExecute(context);
            return this.ReturnResult(context);
        }

        /// <summary>
        /// By default the activity completes; PanelBlockingActivity overrides this to suspend while
        /// other handlers still have open tasks.
        /// </summary>
        protected virtual IActivityExecutionResult ReturnResult(ActivityExecutionContext context)
        {
            return this.Done();
        }
    }
}
