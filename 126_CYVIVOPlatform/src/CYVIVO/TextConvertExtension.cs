namespace CYVIVO
{
    /// <summary>
    /// 文本转换
    /// </summary>
    public static class TextConvertExtension
    {
        /// <summary>
        /// 转为 int?：空白或不是整数的文本为 null
        /// </summary>
        public static int? ToInt32OrNull(this string value)
        {
            int result;
            return int.TryParse(value?.Trim(), out result) ? result : (int?)null;
        }
    }
}
