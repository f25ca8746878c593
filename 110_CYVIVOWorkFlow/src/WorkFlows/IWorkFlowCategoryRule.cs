/*
 * A contract for checking whether a workflow definition satisfies a category rule.
 */
using Elsa.Models;

namespace CYVIVO.WorkFlow.WorkFlows
{
    /// <summary>
    /// 流程分类规则
    /// </summary>
    public interface IWorkFlowCategoryRule
    {
        bool Verify(WorkflowDefinition workflowDefinition);
    }
}
