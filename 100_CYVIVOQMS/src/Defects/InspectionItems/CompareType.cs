/*
 * Comparison symbols for specification limits; each label is the symbol itself.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects.InspectionItems
{
    /// <summary>
    /// 规格上下限的比较符号（显示名即符号）。
    /// </summary>
    public enum CompareType
    {
        [Label("<")]
        LessThan = 0,
        [Label("≤")]
        LessThanOrEqual = 1,
        [Label(">")]
        GreaterThan = 2,
        [Label("≥")]
        GreaterThanOrEqual = 3,
        [Label("=")]
        Equal = 4,

        /// <summary>
        /// The aliases reuse the values 0 to 3; Equal has no alias.
        /// </summary>
        Lt = LessThan, Less = LessThan,
        Lte = LessThanOrEqual, LessEqual = LessThanOrEqual, LessOrEqual = LessThanOrEqual,
        Gt = GreaterThan, Greater = GreaterThan, More = GreaterThan,
        小于 = LessThan, 小于等于 = LessThanOrEqual, 大于 = GreaterThan, 大于等于 = GreaterThanOrEqual,
        Gte = GreaterThanOrEqual, GreaterEqual = GreaterThanOrEqual, GreaterOrEqual = GreaterThanOrEqual, MoreEqual = GreaterThanOrEqual,
    }
}
