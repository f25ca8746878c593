/*
 * A workflow activity that marks where branches merge. It exposes a Mode input in the designer
 * with two choices, wait for all branches or for any one. When it runs, it reports the Done
 * outcome.
 */
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Design;
using Elsa.Services;
using Elsa.Services.Models;

namespace CYVIVO.WorkFlow.Activities.ControlFlow
{
    /// <summary>
    /// 汇合节点：多个分支在此汇合后继续；等待哪些分支由引擎按 <see cref="Mode"/> 决定
    /// </summary>
    [Activity(Category = "控制流", DisplayName = "汇合", Description = "多个分支汇合后继续", Outcomes = new[] { Elsa.OutcomeNames.Done })]
    public class CyvivoJoin : Activity
    {
        /// <summary>
        /// 汇合方式
        /// </summary>
        public enum JoinMode
        {
            /// <summary>
            /// 等待全部分支
            /// </summary>
            WaitAll,

            /// <summary>
            /// 任一分支到达即继续
            /// </summary>
            WaitAny
        }

        /// <summary>
        /// 汇合方式
        /// </summary>
        [ActivityInput(Label = "汇合方式", Hint = "WaitAll: 等待全部分支到达；WaitAny: 任一分支到达即继续", UIHint = ActivityInputUIHints.Dropdown, Options = new[] { "WaitAll", "WaitAny" }, DefaultValue = JoinMode.WaitAll)]
        public JoinMode Mode { get; set; } = JoinMode.WaitAll;

        // Returns Done as soon as it runs, and does not read Mode. Any waiting behaviour that
        // depends on Mode does not happen in this method.
        protected override IActivityExecutionResult OnExecute(ActivityExecutionContext context) => Done();
    }
}
