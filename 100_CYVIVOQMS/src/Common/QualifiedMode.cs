/*
 * Pass/fail values for a qualitative result; Qualified is 0, so it is the enum's default.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 定性检验值：合格/不合格
    /// </summary>
    [Label("定性结果")]
    public enum QualifiedMode
    {
        [Label("合格")]
        Qualified = 0,
        [Label("不合格")]
        Unqualified = 1,
    }
}
