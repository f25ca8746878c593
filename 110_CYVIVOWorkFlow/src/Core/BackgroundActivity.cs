/*
 * Base for workflow activities that run to completion with no user interaction. OnExecute resets
 * the current org and hands off to OnExecuteInternal. OnExecuteInternal runs the execute hook,
 * writes an automatic process record, runs the finish hook and returns Done, in that order.
 */
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services.Models;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 无交互节点
    /// </summary>
    public class BackgroundActivity : CyvivoActivityBase
    {
        protected override IActivityExecutionResult OnExecute(ActivityExecutionContext context)
        {
            ResetCurrentIngOrg(context);
            return this.OnExecuteInternal(context);
        }

        protected virtual IActivityExecutionResult OnExecuteInternal(ActivityExecutionContext context)
        {
            OnActivityExecute(context);
            SaveFlowProcessRecord(context);
            OnFinishExecute(context);
            return this.Done();
        }

        /// <summary>
		/// 保存 流程操作记录
		/// </summary>
		/// <param name="context"></param>
		/// <param name="actionResult">处理结果，有时附在处理描述后</param>
		protected void SaveFlowProcessRecordWithMessage(ActivityExecutionContext context, string message, string processors = "", double? flowTaskId = null, string actionResult = null)
        {
            // A non-empty actionResult is appended after a full-width colon, so message 自动处理 with
            // actionResult X becomes 自动处理：X.
            if (!string.IsNullOrEmpty(actionResult)) message = message + "：" + actionResult;
            // Passes true as the final flag, whereas PanelActivity passes false to the same
            // controller call.
            this._workflowController.GenerateAndSaveFlowProcessRecord(context, message, processors, flowTaskId, true);
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            this.SaveFlowProcessRecordWithMessage(context, "自动处理", "", null);
        }
    }
}
