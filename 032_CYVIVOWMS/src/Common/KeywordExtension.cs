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
    }
}
