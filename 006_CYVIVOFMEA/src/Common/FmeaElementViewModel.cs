using CYVIVO.Domain;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.ProcessFmea;
using System;
using System.Collections.Generic;

namespace CYVIVO.FMEA.Common
{
    /// <summary>
    /// FmeaElement视图模型
    /// </summary>
    [Serializable]
    public class FemaBaseElementViewModel
    {
        /// <summary>
        /// Fmea元素
        /// </summary>
        public object FmeaElement { get; set; }

        /// <summary>
        /// 系统 结构
        /// </summary>
        public List<ElementTreeNode> LComponentTree { get; set; }

        /// <summary>
        /// 参数 结构
        /// </summary>
        public List<ElementTreeNode> RComponentTree { get; set; }

    }

    /// <summary>
    /// 设计FMEA元素视图模型
    /// </summary>
    [Serializable]
    public class DesignFmeaElementViewModel : FemaBaseElementViewModel
    {
        /// <summary>
        /// FmeaSeverity集合
        /// </summary>
        public EntityList<DesignFmeaRiskSeverity> FmeaSeverityList { get; set; }

        /// <summary>
        /// 主结构数据
        /// </summary>
        public EntityList<DesignFmeaElement> MainComponentData { get; set; }
        /// <summary>
        /// Design has no FmeaFailureList of its own, unlike the Msr and Process view models.
        /// </summary>
        public EntityList<DesignFmeaOptimization> OptimizationList { get; set; }
    }

    /// <summary>
    /// 测量系统FMEA元素视图模型
    /// </summary>
    [Serializable]
    public class MsrFmeaElementViewModel : FemaBaseElementViewModel
    {
        /// <summary>
        /// FmeaSeverity集合
        /// </summary>
        public EntityList<MsrFmeaRiskSeverity> FmeaSeverityList { get; set; }

        /// <summary>
        /// This hides the base RComponentTree with a different element type, so code using the base
        /// type sees the other, separate property.
        /// </summary>
        public List<MsrFmeaElementDetail> RComponentTree { get; set; }

        /// <summary>
        /// 主结构数据
        /// </summary>
        public EntityList<MsrFmeaElement> MainComponentData { get; set; }

        /// <summary>
        /// 失效集合
        /// </summary>
        public EntityList<MsrFmeaFailure> FmeaFailureList { get; set; }

        /// <summary>
        /// 优化集合
        /// </summary>
        public EntityList<MsrFmeaOptimization> OptimizationList { get; set; }
    }

    /// <summary>
    /// 过程FMEA元素视图模型
    /// </summary>
    [Serializable]
    public class ProcessFmeaElementViewModel : FemaBaseElementViewModel
    {
        /// <summary>
        /// FmeaSeverity集合
        /// </summary>
        public EntityList<ProcessFmeaRiskSeverity> FmeaSeverityList { get; set; }

        /// <summary>
        /// This also hides the base RComponentTree; the base property and this one hold separate
        /// values.
        /// </summary>
        public List<ProcessFmeaDetail> RComponentTree { get; set; }

        /// <summary>
        /// 失效集合
        /// </summary>
        public EntityList<ProcessFmeaFailure> FmeaFailureList { get; set; }

        /// <summary>
        /// 主结构数据
        /// </summary>
        public EntityList<ProcessFmeaElement> MainComponentData { get; set; }

        /// <summary>
        /// 优化集合
        /// </summary>
        public EntityList<ProcessFmeaOptimization>  OptimizationList { get; set; }
    }

    /// <summary>
    /// 树节点
    /// </summary>
    [Serializable]
    public class ElementTreeNode
    {
        public ElementTreeNode()
        {
            // Starting with an empty list means callers can add children without a null check.
            children = new List<ElementTreeNode>();
        }
        /// <summary>
        /// EntityId
        /// </summary>
        public double entityId { get; set; }

        /// <summary>
        /// This is a string key kept apart from the numeric entityId.
        /// </summary>
        public  string id { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 是否为需要弹出对话框的，结构树数据节点
        /// </summary>
        public bool isTargetNode {get; set; }

        /// <summary>
        /// 叶子节点
        /// </summary>
        public bool leaf { get; set; }
        public string extPropName { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<ElementTreeNode> children { get; set; }

    }
}
