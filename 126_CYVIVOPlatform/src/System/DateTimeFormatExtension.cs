using CYVIVO.Core;

namespace System
{
    /// <summary>
    /// 日期按 <see cref="DateTimeFormat"/> 的格式输出文本的扩展方法
    /// </summary>
    public static class DateTimeFormatExtension
    {
        /// <summary>
        /// 长格式文本：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToLongFormat2(this DateTime date) => DateTimeFormat.ToLongFormat2(date);

        /// <summary>
        /// 长格式文本：yyyy-MM-dd HH:mm:ss；没有值时为空串
        /// </summary>
        public static string ToLongFormat2(this DateTime? date) => DateTimeFormat.ToLongFormat2(date);

        /// <summary>
        /// 短格式文本：yyyy-MM-dd
        /// </summary>
        public static string ToShortFormat1(this DateTime date) => DateTimeFormat.ToShortFormat1(date);

        /// <summary>
        /// 短格式文本：yyyy-MM-dd；没有值时为空串
        /// </summary>
        public static string ToShortFormat1(this DateTime? date) => DateTimeFormat.ToShortFormat1(date);

        /// <summary>
        /// 紧凑文本：yyyyMMddHHmmss（如 20240105083000），用于版本号等
        /// </summary>
        public static string ToLongFormat4(this DateTime date) => date.ToString("yyyyMMddHHmmss");
    }
}
