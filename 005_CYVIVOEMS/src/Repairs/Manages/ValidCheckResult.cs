/*
 * Validation outcome: passed (1) or not passed (2); zero, the default value, matches no member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 验证结果
    /// </summary>
    public enum ValidCheckResult
    {
        [Label("通过")]
        Yes = 1,
        [Label("不通过")]
        No = 2,
    }
}
