using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.DataTrace.Activities.Core
{
    /// <summary>
    /// 追溯流程变量
    /// </summary>
    public class DataTraceVariable : VariableBase
    {
        /// <summary>
        /// 追溯主数据Id
        /// </summary>
        public double? TraceMainDataId { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WorkOrderId { get; set; }
    }
}
