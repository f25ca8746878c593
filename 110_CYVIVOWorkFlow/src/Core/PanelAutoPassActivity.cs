/*
 * Panel activity that passes through without waiting for a person. On execute it resets the
 * current org, runs the arrive hook and dispatches reject-arrival when the input is a
 * RejectArriveInput. It then completes through the shared OnExecuteInternal path.
 */
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services.Models;
using Newtonsoft.Json;
using NodaTime;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Models;
using System.Linq.Expressions;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 已交互节点 
    /// 自动通过，无需人工交互
    /// </summary>
    public class PanelAutoPassActivity : PanelActivity
    {
        protected override IActivityExecutionResult OnExecute(ActivityExecutionContext context)
        {
            ResetCurrentIngOrg(context);
            OnArriveActivityExecute(context);
            if (context.Input is RejectArriveInput)
            {
                var rejectArriveInput = (RejectArriveInput)context.Input;
                this.RejectArrive(context, rejectArriveInput);
            }
            return this.OnExecuteInternal(context);
        }

        /// <summary>
        /// Always returns Done, so this activity never suspends, whatever its input.
        /// </summary>
        protected override IActivityExecutionResult ReturnResult(ActivityExecutionContext context)
        {
            return Done();
        }
    }
}
