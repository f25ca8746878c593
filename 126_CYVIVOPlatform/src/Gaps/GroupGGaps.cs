// Platform gaps found by group G (WMS receipt / WCS / portal parts).

namespace CYVIVO
{
    /// <summary>
    /// 应用的数据库连接名
    /// </summary>
    public static class CYVIVOApp
    {
        /// <summary>WMS 数据库连接名</summary>
        public const string WMS = "WMS";
    }
}
