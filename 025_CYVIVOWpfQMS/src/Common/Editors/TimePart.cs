using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.QMS.Common.Editors
{
    /// <summary>
    /// Units offered by time editors; the Label text is what users see.
    /// </summary>
    public enum TimePart
    {
        /// <summary>
        /// 小时部分
        /// </summary>
        [Label("小时")]
        Hours,

        /// <summary>
        /// 分钟部分
        /// </summary>
        [Label("分")]
        Minutes,


        /// <summary>
        /// 秒部分
        /// </summary>
        [Label("秒")]
        Seconds,

        /// <summary>
        /// 天部分
        /// </summary>
        [Label("天")]
        Days,

        H = Hours,
        Hour = Hours,
        Minute = Minutes,
        Second = Seconds,
        Day = Days
    }
}
