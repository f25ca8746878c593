using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.Risk
{
    /// <summary>
    /// 风险等级：实际库存数对照安全库存、最低存量、最高存量
    /// </summary>
    public enum RiskLevel
    {
        /// <summary>
        /// 低于最低存量
        /// </summary>
        [Label("低于最低存量")]
        BelowMinQty = 0,
        /// <summary>
        /// 低于安全库存
        /// </summary>
        [Label("低于安全库存")]
        BelowSafetyQty = 1,
        /// <summary>
        /// 高于最高存量
        /// </summary>
        [Label("高于最高存量")]
        AboveMaxQty = 2
    }
}
