/*
 * Counts weekdays between two dates and subtracts an allowance.
 */
using System;

namespace CYVIVO.CommonData.Utils
{
    /// <summary>
    /// 时间计算
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// 从开始时间到当前时间经过的工作日（周六、周日不计）减去允许的天数：正数为超期天数，否则为剩余天数
        /// </summary>
        public static double GetWorkingDays(DateTime beginTime, DateTime now, int allowedDays)
        {
            double days = 0;
            // Only dates count, and the day of now is excluded: Friday to Tuesday counts Friday
            // and Monday, giving 2; with allowedDays 3 the result is -1.
            for (var d = beginTime.Date; d < now.Date; d = d.AddDays(1))
            {
                if (d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday) days++;
            }
            return days - allowedDays;
        }
    }
}
