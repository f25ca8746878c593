/*
 * Adjustment type enum with one labelled value, SecoundAdjust, numbered 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 调整类型（出入库原因说明用）
    /// </summary>
    public enum AdjustType
    {
        [Label("二次调整")]
        SecoundAdjust = 1,
    }
}
