namespace CYVIVO
{
    /// <summary>
    /// 平台通用常量（字段长度等）
    /// </summary>
    public static class CYVIVOConstants
    {
        /// <summary>
        /// 长备注字段的最大长度
        /// </summary>
        public const int MemoLength2000 = 2000;
    }
}
