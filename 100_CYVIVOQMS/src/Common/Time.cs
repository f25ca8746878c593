/*
 * Time unit for durations: Minute, Hour or Day, numbered 0, 1 and 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 单位，时间单位
    /// </summary>
    [Label("单位")]
    public enum Time
    {
        [Label("分")]
        Minute,
        [Label("时")]
        Hour,
        [Label("天")]
        Day
    }
}
