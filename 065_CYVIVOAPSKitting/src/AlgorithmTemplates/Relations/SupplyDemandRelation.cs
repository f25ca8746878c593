using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using System;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Relations
{
    /// <summary>
    /// One assignment of a supply quantity to a demand detail; quantities drop to zero when it is
    /// cancelled.
    /// </summary>
    [Serializable]
    public class SupplyDemandRelation
    {
        /// <summary>
        /// 执行Id
        /// </summary>
        public int ExecuteNo { get; set; }

        /// <summary>
        /// 需求
        /// </summary>
        public DemandInfo Demand { get; set; }

        /// <summary>
        /// 需求明细
        /// </summary>
        public DemandDetailInfo DemandDetail { get; set; }

        /// <summary>
        /// 是否锁定(锁定后无法取消，也无法参与重新计算)
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// 是否参与计算(为 false 时该关系仅作记录，默认 true)
        /// </summary>
        public bool IsCalculate { get; set; } = true;

        /// <summary>
        /// 供应
        /// </summary>
        public SupplyInfo Supply { get; set; }

        /// <summary>
        /// 供应数量
        /// </summary>
        public decimal SupplyQty { get; set; }

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty { get; set; }

        /// <summary>
        /// 当前可供应
        /// </summary>
        public decimal SupplyAvailableQty { get; set; }

        /// <summary>
        /// 分配模式
        /// </summary>
        public AssignMode AssignMode { get; set; }
    }
}
