/*
 * Season of a diameter standard with explicit values, Summer 1 and Winter 3; zero has no named
 * member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.DiameterStandards
{
    /// <summary>
    /// 季节
    /// </summary>
    [Label("标准类型")]
    public enum DiameterStandardType
    {
        [Label("夏季")]
        Summer = 1,
        [Label("冬季")]
        Winter = 3,
    }
}
