using System.Collections.Generic;
using System.Linq;

namespace System
{
    /// <summary>
    /// 集合拼成文本的扩展
    /// </summary>
    public static class EnumerableTextExtension
    {
        /// <summary>
        /// 把集合的元素用分隔符连接成字符串（默认逗号）；集合为 null 时返回空串，同 <see cref="System.Linq.StringEnumerableExtension.Join{T}"/>
        /// </summary>
        public static string ItemsToString<T>(this IEnumerable<T> source, string separator = ",") => source.Join(separator);
    }

    /// <summary>
    /// 时间的比较扩展
    /// </summary>
    public static class DateTimeCompareExtension
    {
        /// <summary>
        /// 所在周的第一天（周一为一周的开始），保留原日期的时间部分
        /// </summary>
        public static DateTime GetWeekFirstDay(this DateTime date)
        {
            var offset = ((int)date.DayOfWeek + 6) % 7;
            return date.AddDays(-offset);
        }

        /// <summary>
        /// 长格式文本：yyyy/MM/dd HH:mm:ss
        /// </summary>
        public static string ToLongFormat1(this DateTime date) => date.ToString("yyyy/MM/dd HH:mm:ss");

        /// <summary>
        /// 长格式文本：yyyy/MM/dd HH:mm:ss；没有值时为空串
        /// </summary>
        public static string ToLongFormat1(this DateTime? date) => date.HasValue ? date.Value.ToLongFormat1() : string.Empty;

        /// <summary>
        /// date &gt;= other；相差不超过 toleranceSeconds 秒时视为相等（排程中由小时数换算出的时间有细微误差）
        /// </summary>
        public static bool GreaterEqual(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => date >= other || (other - date).TotalSeconds <= toleranceSeconds;

        /// <summary>
        /// date &lt;= other；相差不超过 toleranceSeconds 秒时视为相等
        /// </summary>
        public static bool LessEqual(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => date <= other || (date - other).TotalSeconds <= toleranceSeconds;

        /// <summary>
        /// date &gt; other；相差不超过 toleranceSeconds 秒时视为相等（不大于）
        /// </summary>
        public static bool Greater(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => (date - other).TotalSeconds > toleranceSeconds;

        /// <summary>
        /// date &lt; other；相差不超过 toleranceSeconds 秒时视为相等（不小于）
        /// </summary>
        public static bool Less(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => (other - date).TotalSeconds > toleranceSeconds;
    }
}
