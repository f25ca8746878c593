using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// 替代方式
    /// </summary>
    public enum ReplaceMode
    {
        /// <summary>
        /// 常规替代
        /// </summary>
        [Label("常规替代")]
        RoutineReplace = 0,

        /// <summary>
        /// 比例替代
        /// </summary>
        [Label("比例替代")]
        StockRatioReplace = 10,
        OrgPriorReplace = 11,
    }
}
