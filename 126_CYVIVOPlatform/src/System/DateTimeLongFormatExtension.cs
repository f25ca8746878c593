namespace System
{
    /// <summary>
    /// 日期时间的紧凑文本格式
    /// </summary>
    public static class DateTimeLongFormatExtension
    {
        /// <summary>
        /// 以 yyyyMMddHHmmss 输出（如 20240105083000），用于版本号等
        /// </summary>
        public static string ToLongFormat4(this DateTime date) => date.ToString("yyyyMMddHHmmss");
    }
}
