using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// 半成品库存成本
    /// </summary>
    public enum SemiStoreCost
    {
        /// <summary>
        /// 半成品库存成本正常【0≤X≤1】
        /// </summary>
        [Label("半成品库存成本正常【0≤X≤1】")]
        CostNormal = 00,

        /// <summary>
        /// 半成品库存成本偏高【1＜X≤3】
        /// </summary>
        [Label("半成品库存成本偏高【1＜X≤3】")]
        CostHigher = 10,

        /// <summary>
        /// 半成品库存成本最高【X＞3】
        /// </summary>
        [Label("半成品库存成本最高【X＞3】")]
        CostHighest = 20,
        Bad = CostHighest,
        Fair = CostHigher,
        Good = CostNormal,
    }
}
