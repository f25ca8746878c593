/*
 * Blocking workflow node that waits until the trace detail for its own entity type is finished
 * under the instance's trace main data. On arrival it passes straight through if sync is already
 * done, and otherwise takes the base blocking path. When resumed by a TriggerModel, it suspends
 * again while sync is still unfinished. When returning a result with sync done, it closes the
 * node's open tasks and completes. GetEntityTypeName maps an activity type name back to the entity
 * type a subclass sets, and the audit lookup uses it for that.
 */
using System;
using System.Linq;
using Elsa.ActivityResults;
using Elsa.Services.Models;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;

namespace CYVIVO.DataTrace.DataSyncPush.Core
{
    /// <summary>
    /// 追溯数据推送节点：等待对应单据的数据同步完成后进入下一节点
    /// 同步处理器通过 DataTraceMqController 按实体类型唤醒本节点
    /// </summary>
    public class DataTracePushActivity : PanelBlockingActivity
    {
        /// <summary>
        /// On the pass-through path the node resets the current organisation and runs its arrival
        /// hook before OnExecuteInternal, instead of using the base OnExecute.
        /// </summary>
        protected override IActivityExecutionResult OnExecute(ActivityExecutionContext context)
        {
            // 到达时数据已同步完成，直接通过
            if (this.IsDataSyncFinished(context))
            {
                ResetCurrentIngOrg(context);
                this.OnArriveActivityExecute(context);
                return this.OnExecuteInternal(context);
            }
            return base.OnExecute(context);
        }

        /// <summary>
        /// Only TriggerModel input is checked here. A wake-up that arrives before the detail is
        /// finished suspends the node again; any other input goes to the base resume.
        /// </summary>
        protected override IActivityExecutionResult OnResume(ActivityExecutionContext context)
        {
            // 被唤醒但数据尚未同步完成，继续等待
            if (context.Input is TriggerModel && !this.IsDataSyncFinished(context))
            {
                return this.Suspend();
            }
            return base.OnResume(context);
        }

        protected override IActivityExecutionResult ReturnResult(ActivityExecutionContext context)
        {
            // 数据同步完成即通过，其余待办一并完成
            if (this.IsDataSyncFinished(context))
            {
                // To-do or in-progress tasks of this node are finished first, so none stay open
                // once the node is done.
                this._workflowController.FinishToDoOrDoingFlowTaskInActivitiId(context);
                return this.Done();
            }
            return base.ReturnResult(context);
        }

        /// <summary>
        /// 数据同步是否完成：追溯主数据下本节点实体类型的明细已完成
        /// </summary>
        protected virtual bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            // The main data id comes from the workflow's DataTraceVariable; a missing variable or
            // a null id makes sync count as unfinished.
            var traceMainDataId = context.GetCyvivoVariable<DataTraceVariable>()?.TraceMainDataId;
            if (!traceMainDataId.HasValue || string.IsNullOrEmpty(this.entityTypeName))
            {
                return false;
            }
            // A missing detail row counts as unfinished in the same way as a row whose IsFinish is
            // false.
            var dtl = AppRuntime.Service.Resolve<TraceMainDtlController>().GetTraceMainDtl(traceMainDataId.Value, this.entityTypeName);
            return dtl != null && dtl.IsFinish;
        }

        /// <summary>
        /// 由节点类型全名取其实体类型；不是追溯推送节点时返回 null
        /// </summary>
        public static string GetEntityTypeName(string activityTypeFullName)
        {
            if (string.IsNullOrEmpty(activityTypeFullName))
            {
                return null;
            }
            // Every loaded assembly is searched and the first one that resolves the name wins; a
            // type in an assembly that is not loaded yields null.
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(activityTypeFullName, false))
                .FirstOrDefault(t => t != null);
            if (type == null || type.IsAbstract || !typeof(DataTracePushActivity).IsAssignableFrom(type))
            {
                return null;
            }
            // A new instance is built only to read entityTypeName. This requires a parameterless
            // constructor, and the field must be set while the object is constructed.
            var activity = (DataTracePushActivity)Activator.CreateInstance(type);
            return activity.entityTypeName;
        }
    }
}
