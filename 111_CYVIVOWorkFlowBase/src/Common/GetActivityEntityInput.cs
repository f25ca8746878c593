namespace CYVIVO.WorkFlow.Base.Common
{
    /// <summary>
    /// 获取节点实体
    /// </summary>
    public class GetActivityEntityInput
    {
        /// <summary>
        /// 流程变量
        /// </summary>
        public string VariablesJson { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public double? FlowTaskId { get; set; }
    }
}
