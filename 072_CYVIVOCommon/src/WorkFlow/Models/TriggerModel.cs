/*
 * Serializable workflow data carriers. TriggerModel records who triggered which activity, in which
 * workflow instance, for which flow task. VariableBase holds the starter, the flow instance id and
 * a nullable InvOrgId.
 */
using System;

namespace CYVIVO.Common.WorkFlow.Models
{
    [Serializable]
    public class TriggerModel
    {
        /// <summary> 流程触发人员 </summary>
        public string TriggerPeople { get; set; }
        /// <summary> 触发的活动id </summary>
        public string ActivityId { get; set; }
        /// <summary> 流程实例id </summary>
        public string WorkflowInstanceId { get; set; }
        /// <summary> 流程实体的id </summary>
        public double FlowTaskId { get; set; }
    }
    [Serializable]
    public class VariableBase
    {
        public int? InvOrgId { get; set; }
        public double StarterId { get; set; }
        public double FlowInstanceId { get; set; }
        public string Starter { get; set; }
    }
}
