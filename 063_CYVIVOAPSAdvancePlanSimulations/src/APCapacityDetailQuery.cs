using System;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// Filter for the capacity detail view. The id fields are doubles to match the entity ids used
    /// elsewhere.
    /// </summary>
    [Serializable]
    public class APCapacityDetailQuery
    {
        /// <summary>
        /// 厂区
        /// </summary>
        public double FactoryId { get; set; }

        /// <summary>
        /// 工序类别
        /// </summary>
        public double ResourceGroupID { get; set; }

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
