using System;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.Common.WorkFlow.Common
{
    /// <summary>
    /// 发起流程的参数
    /// </summary>
    [Serializable]
    public class WorkFlowCreateParam
    {
        /// <summary>
        /// 流程变量
        /// </summary>
        public VariableBase Variable { get; set; }
    }
}
