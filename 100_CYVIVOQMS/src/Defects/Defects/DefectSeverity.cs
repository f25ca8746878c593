using CYVIVO.ObjectModel;

namespace CYVIVO.Defects.Defects
{
    /// <summary>
    /// 缺陷严重度，数值越大越严重
    /// </summary>
    public enum DefectSeverity
    {
        [Label("轻微")]
        Minor = 0,
        [Label("严重")]
        Major = 1,
        [Label("致命")]
        Critical = 2,
    }

    /// <summary>
    /// 严重度比较
    /// </summary>
    public static class DefectSeverityHelper
    {
        /// <summary>
        /// 最低严重度
        /// </summary>
        public static DefectSeverity LowestDefectSeverity => DefectSeverity.Minor;

        /// <summary>
        /// a 是否比 b 更严重
        /// </summary>
        public static bool IsHigherThan(DefectSeverity a, DefectSeverity b)
        {
            return (int)a > (int)b;
        }
    }
}
