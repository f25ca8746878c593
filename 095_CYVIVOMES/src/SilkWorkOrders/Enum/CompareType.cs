using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.Enum
{
    /// <summary>
    /// 比对符号
    /// </summary>
    public enum CompareType
    {
        /// <summary>
        /// 大于
        /// </summary>
        [Label(">")]
        GreaterThan = 0,

        /// <summary>
        /// 大于等于
        /// </summary>
        [Label(">=")]
        GreaterThanOrEqual = 1,

        /// <summary>
        /// 小于
        /// </summary>
        [Label("<")]
        LessThan = 2,

        /// <summary>
        /// 小于等于
        /// </summary>
        [Label("<=")]
        LessThanOrEqual = 3,
    }
}
