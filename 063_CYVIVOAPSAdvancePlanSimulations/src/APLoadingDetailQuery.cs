using System;
using CYVIVO.APS.Common.AdvancePlans;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// Filter for the loading detail view. The nullable statuses and times let a caller leave a
    /// criterion unset.
    /// </summary>
    [Serializable]
    public class APLoadingDetailQuery
    {
        /// <summary>
        /// 制令单编码
        /// </summary>
        public string ProductOrderCode { get; set; }

        /// <summary>
        /// 审核状态
        /// </summary>
        public ReviewStatus? ReviewStatus { get; set; }

        /// <summary>
        /// 实际状态
        /// </summary>
        public RealStatus? RealStatus { get; set; }

        /// <summary>
        /// 厂区
        /// </summary>
        public double WorkShopId { get; set; }
    
        /// <summary>
        /// 工艺大类
        /// </summary>
        public double ProcessTechTypeId { get; set; }
    
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }
    }
}
