using System;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.WorkFlow.WorkFlowInstances
{
    /// <summary>
    /// 工作流实例的内置变量：库存组织、发起人与流程进度（按属性名存为流程变量）
    /// </summary>
    [Serializable]
    public class WfInstance : VariableBase
    {
    }
}
