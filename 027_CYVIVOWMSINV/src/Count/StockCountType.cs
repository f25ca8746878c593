using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// Values start at 140 and CycleCount is 171, one above DifferenceCount, so the gaps are uneven
    /// and a new value cannot be placed between them.
    /// </summary>
    public enum StockCountType
    {
        /// <summary>
        /// 标准盘点
        /// </summary>
        [Label("标准盘点")]
        StandardCount = 140,

        /// <summary>
        /// 动账盘点
        /// </summary>
        [Label("动账盘点")]
        AccountCount = 150,

        /// <summary>
        /// 随机盘点
        /// </summary>
        [Label("随机盘点")]
        RandomCount = 160,

        /// <summary>
        /// 差异盘点
        /// </summary>
        [Label("差异盘点")]
        DifferenceCount = 170,

        /// <summary>
        /// 循环盘点
        /// </summary>
        [Label("循环盘点")]
        CycleCount = 171
    }
}
