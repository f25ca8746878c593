namespace CYVIVO.DataTrace.Business.Common
{
    /// <summary>
    /// 追溯模块Elsa流程所用变量
    /// </summary>
    public static class DataTraceContextNames
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public const string WorkOrderId = nameof(WorkOrderId);
        /// <summary>
        /// 追溯主数据Id
        /// </summary>
        public const string TraceMainDataId = nameof(TraceMainDataId);
        /// <summary>
        /// 流程进度Id
        /// </summary>
        public const string FlowInstanceId = nameof(FlowInstanceId);
        /// <summary>
        /// 流程节点Id
        /// </summary>
        public const string ActivityId = nameof(ActivityId);
        
    }
}
