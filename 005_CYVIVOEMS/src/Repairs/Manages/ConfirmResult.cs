/*
 * Verification outcome: pass (1) or fail (2); zero, the enum's default value, names no member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 验证结果
    /// </summary>
    public enum ConfirmResult
    {
        [Label("合格")]
        OK = 1,
        [Label("不合格")]
        NG = 2
    }
}
