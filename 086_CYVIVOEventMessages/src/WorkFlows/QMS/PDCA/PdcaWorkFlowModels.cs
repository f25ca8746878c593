using System;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.EventMessages.WorkFlows.QMS.PDCA
{
    /// <summary>
    /// PDCA改善报告工作流：提交“确认措施”节点的数据
    /// </summary>
    [Serializable]
    public class ProcessConfirmModel : TriggerModel
    {
        /// <summary>
        /// 流程实例Id（流程进度实体）
        /// </summary>
        public double FlowInstanceId { get; set; }
    }

    /// <summary>
    /// PDCA改善报告工作流：提交“填写措施”节点的数据
    /// </summary>
    [Serializable]
    public class FillInMeasureModel : TriggerModel
    {
        /// <summary>
        /// 流程实例Id（流程进度实体）
        /// </summary>
        public double FlowInstanceId { get; set; }
    }

    /// <summary>
    /// PDCA改善报告工作流：提交“原因分析”节点的数据
    /// </summary>
    [Serializable]
    public class ReasonAnalysisModel : TriggerModel
    {
        /// <summary>
        /// 流程实例Id（流程进度实体）
        /// </summary>
        public double FlowInstanceId { get; set; }
    }

    /// <summary>
    /// PDCA改善报告工作流：提交“效果验证”节点的数据
    /// </summary>
    [Serializable]
    public class EfeectVerficationModel : TriggerModel
    {
        /// <summary>
        /// 流程实例Id（流程进度实体）
        /// </summary>
        public double FlowInstanceId { get; set; }
    }
}
