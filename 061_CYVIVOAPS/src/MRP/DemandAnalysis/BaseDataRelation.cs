using System;
using CYVIVO.APS.Common.MrpDatas;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
    /// <summary>
    /// 保存需求与供应配比结果
    /// </summary>
    public class BaseDataRelation
    {
        /// <summary>
        /// 需求
        /// </summary>
        public DemandData DemandData { get; set; }
        /// <summary>
        /// 供应
        /// </summary>
        public SupplyData SupplyData { get; set; }

        /// <summary>
        /// 配量
        /// </summary>
        public decimal MatchingQty { get; set; }

        /// <summary>
        /// 配比日期
        /// </summary>
        public DateTime AllocationDate { get; set; }

    }
}
