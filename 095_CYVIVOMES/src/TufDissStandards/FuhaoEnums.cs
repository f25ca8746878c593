using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TufDissStandards
{
    /// <summary>
    /// 上限符号（实测值与上限数值的比较方式）
    /// </summary>
    public enum MaxFuhaoEnum
    {
        /// <summary>
        /// 小于
        /// </summary>
        [Label("<")]
        LessThan = 0,

        /// <summary>
        /// 小于等于
        /// </summary>
        [Label("<=")]
        LessThanOrEqual = 1,
    }

    /// <summary>
    /// 下限符号（实测值与下限数值的比较方式）
    /// </summary>
    public enum MinFuhaoEnum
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
    }
}
