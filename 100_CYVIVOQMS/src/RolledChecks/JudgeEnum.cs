/*
 * Pass or fail judgement: OK is 0 and NG is 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.RolledChecks
{
    /// <summary>
    /// 判断结果
    /// </summary>
    [Label("判断结果")]
    public enum JudgeEnum
    {
        [Label("合格")]
        OK,
        [Label("不合格")]
        NG
    }
}
