using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;

namespace CYVIVO.WorkFlow.WorkFlows
{
    /// <summary>
    /// 某个工作流分类的流程定义校验规则：T 为工作流分类，规则按分类的名称登记。
    /// </summary>
    /// <typeparam name="T">工作流分类</typeparam>
    public interface IWorkFlowCategoryValidRule<T> : IWorkFlowCategoryRule where T : WorkFlowCategoryBase
    {
    }
}
