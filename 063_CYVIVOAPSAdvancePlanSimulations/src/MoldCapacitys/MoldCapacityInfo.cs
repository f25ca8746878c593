using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.MoldCapacitys
{
    /// <summary>
    /// 模具产能信息
    /// </summary>
    [Serializable]
    public class MoldCapacityInfo
    {
        /// <summary>
        /// 子资源ID
        /// </summary>
        public double SubResourceId { set; get; }

        /// <summary>
        /// 模具标准产能
        /// </summary>
        public decimal StandardCapacity { set; get; }

        /// <summary>
        /// 模具祼模数量
        /// </summary>
        public decimal Qty { set; get; }

        /// <summary>
        /// 模具产能折损率
        /// </summary>
        public decimal CapacityAttritionRate { set; get; }

        /// <summary>
        /// 模具可用产能
        /// </summary>
        public decimal AvailableCapacity { set; get; }
    }
}
