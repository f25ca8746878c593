/*
 * Serializable holder for one copied flow node with its model id, next node id, rule flag, X/Y
 * position and first-model flag.
 */
using System;
using CYVIVO.APS.CriticalEvents.Interfaces;

namespace CYVIVO.APS.CriticalEvents.Models
{
    [Serializable]
    public class CopyData
    {
        public CriticalEventFlowNode FlowNode { get; set; }
        public string ModelId { get; set; }
        /// <summary>
        /// 下一个制程流程节点ID
        /// </summary>
        public string NextEventFlowNodeId { get; set; }
        public bool HasRule { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public bool IsFirstModel { get; set; }
    }
}
