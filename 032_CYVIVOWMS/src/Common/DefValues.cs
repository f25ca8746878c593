namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 常用默认值
    /// </summary>
    public static class DefValues
    {
        /// <summary>
        /// 未指定时的占位值（如 LPN、货主）
        /// </summary>
        public const string Star = "*";
    }
}
