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
		protected void SaveFlowProcessRecordWithMessage(ActivityExecutionContext context, string message, string processors, double? flowTaskId)
        {
            this._workflowController.GenerateAndSaveFlowProcessRecord(context, message, processors, flowTaskId, true);
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            this.SaveFlowProcessRecordWithMessage(context, "自动处理", "", null);
        }
    }
}
