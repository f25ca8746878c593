/*
 * A plain holder that pairs a time unit with a number, such as 1 hour.
 */
namespace CYVIVO.Wpf.QMS.Common.Editors
{
    /// <summary>
    /// 时间间隔：数值和单位（如 1 小时），看板的滚动、刷新间隔用它（编辑器见 DashBoardTimeIntervalEdit）。
    /// </summary>
    public class TimeInterval
    {
        public TimePart TimePart { get; set; }

        public double TimeValue { get; set; }
    }
}
