using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// Holds one suggested time window per factory; SuggestStart and SuggestEnd are not checked
    /// against each other here.
    /// </summary>
    [Serializable]
    public class AssignSuggestViewModel
    {
        /// <summary>
        /// 是否产线反转
        /// </summary>
        public bool IsTurnAround { get; set; }
        /// <summary>
        /// 是否强制安排
        /// </summary>
        public int IsMandatoryAssign { get; set; }
        /// <summary>
        /// 是否忽略能力
        /// </summary>
        public bool IsIgnore { get; set; }
        /// <summary>
        /// 偏移天数
        /// </summary>
        public double OffsetDay { get; set; }
        /// <summary>
        /// 工厂ID
        /// </summary>
        public double FactoryId { get; set; }
        /// <summary>
        /// 建议开始时间
        /// </summary>
        public DateTime SuggestStart { get; set; }
        /// <summary>
        /// 建议结束时间
        /// </summary>
        public DateTime SuggestEnd { get; set; }
    }
}
