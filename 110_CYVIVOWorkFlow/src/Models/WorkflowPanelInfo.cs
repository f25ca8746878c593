/*
 * Serializable entry describing one workflow panel, pairing an activity's id and type with its
 * flow task, title, view group and input data; FlowInstanceInfo and FlowTaskInfo hold these in
 * lists.
 */
using System;

namespace CYVIVO.WorkFlow.Models
{
    /// <summary>
    /// 工作流面板信息
    /// </summary>
    [Serializable]
    public class WorkflowPanelInfo
    {
        /// <summary>
        /// 步骤Id
        /// </summary>
        public string ActivityId { get; set; }

        /// <summary>
        /// 节点类型
        /// </summary>
        public string ActivityType { get; set; }

        public DateTime? CreateTime { get; set; }

        public string EntityTypeName { get; set; }

        public bool IsListView { get; set; }

        /// <summary>
        /// Nullable, so an entry can exist without a linked flow task.
        /// </summary>
        public double? FlowTaskId { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// 所属视图
        /// </summary>
        public string ViewGroup { get; set; }

        /// <summary>
        /// 输入参数
        /// </summary>
        public object Data { get; set; }
    }
}
