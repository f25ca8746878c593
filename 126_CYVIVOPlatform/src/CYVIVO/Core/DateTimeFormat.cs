using System;

namespace CYVIVO.Core
{
    /// <summary>
    /// 常用的日期时间格式串，以及按这些格式输出文本的方法（扩展方法形式见 System.DateTimeFormatExtension）
    /// </summary>
    public static class DateTimeFormat
    {
        /// <summary>年-月，例 2024-03</summary>
        public const string YYYYMM = "yyyy-MM";

        /// <summary>年-月-日，例 2024-03-05（可再由 DateTime.Parse 读回）</summary>
        public const string YYYMMdd2 = "yyyy-MM-dd";

        /// <summary>月/日，例 03/05</summary>
        public const string MMdd1 = "MM/dd";

        /// <summary>月-日 时:分，例 03-05 14:30</summary>
        public const string MMddHHmm = "MM-dd HH:mm";

        /// <summary>长格式：年-月-日 时:分:秒</summary>
        public const string LongFormat2 = "yyyy-MM-dd HH:mm:ss";

        /// <summary>短格式：年-月-日</summary>
        public const string ShortFormat1 = "yyyy-MM-dd";

        /// <summary>
        /// 长格式文本：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToLongFormat2(DateTime date) => date.ToString(LongFormat2);

        /// <summary>
        /// 长格式文本：yyyy-MM-dd HH:mm:ss；没有值时为空串
        /// </summary>
        public static string ToLongFormat2(DateTime? date) => date.HasValue ? date.Value.ToString(LongFormat2) : string.Empty;

        /// <summary>
        /// 短格式文本：yyyy-MM-dd
        /// </summary>
        public static string ToShortFormat1(DateTime date) => date.ToString(ShortFormat1);

        /// <summary>
        /// 短格式文本：yyyy-MM-dd；没有值时为空串
        /// </summary>
        public static string ToShortFormat1(DateTime? date) => date.HasValue ? date.Value.ToString(ShortFormat1) : string.Empty;
    }
}
