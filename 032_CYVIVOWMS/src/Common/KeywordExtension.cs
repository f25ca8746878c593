namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 查询关键字的扩展写法
    /// </summary>
    public static class KeywordExtension
    {
        /// <summary>
        /// 同 ToolController.ConvertKeyword：末尾补 % 作前缀匹配
        /// </summary>
        public static string ConvertKeyword(this string keyword)
        {
            return ToolController.ConvertKeyword(keyword);
        }

        /// <summary>
        /// 同 ToolController.StringToDateTime：yyyy-MM-dd 文本转日期，空为 null
        /// </summary>
        public static System.DateTime? StringToDateTime(this string text)
        {
            return ToolController.StringToDateTime(text);
        }

        /// <summary>
        /// 日期文本转日期；不能识别时为最大日期（作上限时不筛掉任何数据）
        /// </summary>
        public static System.DateTime ToDateTimeOrMax(this string text)
        {
            return System.DateTime.TryParse(text, out var date) ? date : System.DateTime.MaxValue;
        }
    }

    /// <summary>
    /// 时间的显示格式
    /// </summary>
    public static class TimeFormat
    {
        /// <summary>年-月-日 时:分:秒</summary>
        public const string Datetime = "yyyy-MM-dd HH:mm:ss";
    }
}
