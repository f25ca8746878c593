/*
 * A count line's result is normal or abnormal. A whole count's result is normal, difference review
 * or difference adjustment.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    public enum StockCountDetailResult
    {
        [Label("正常")]
        Normal = 0,

        [Label("异常")]
        Abnormal = 10
    }

    public enum StockCountResult
    {
        [Label("正常")]
        Normal = 0,

        [Label("差异复核")]
        DiffReview = 10,

        [Label("差异调账")]
        DiffAdjust = 20
    }
}
