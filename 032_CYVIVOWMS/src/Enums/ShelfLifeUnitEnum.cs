using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Enums
{
    /// <summary>
    /// 保质单位
    /// </summary>
    public enum ShelfLifeUnitEnum
    {
        /// <summary>
        /// 日
        /// </summary>
        [LabelAttribute("日")]
        D = 0,
        /// <summary>
        /// 月
        /// </summary>
        [LabelAttribute("月")]
        M = 1,
        /// <summary>
        /// 年
        /// </summary>
        [LabelAttribute("年")]
        Y = 2
    }
}
