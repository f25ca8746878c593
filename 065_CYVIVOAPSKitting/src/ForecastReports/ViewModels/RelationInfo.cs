using CYVIVO.Core;
using System;

namespace CYVIVO.APS.Kitting.ForecastReports.ViewModels
{
    /// <summary>
    /// 预测关系信息
    /// </summary>
    [Serializable]
    public class RelationInfo
    {
       /// <summary>
       /// 需求ID
       /// </summary>
        public double DemandId { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal TotalDemandQty { get; set; }
        /// <summary>
        /// 预测数量
        /// </summary>
        public decimal ForecastQty { get; set; }
        /// <summary>
        /// 单机需求数量
        /// </summary>
        public decimal UnitQty { get; set; }
        /// <summary>
        /// 预测冲销物料ID
        /// </summary>
        public double ForeItemId { get; set; }

        /// <summary>
        /// 预测日期
        /// </summary>
        public DateTime? ForeDate { get; set; }
    }
}
