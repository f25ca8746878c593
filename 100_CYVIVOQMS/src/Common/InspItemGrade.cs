/*
 * Inspection item grade numbered 0 to 4 in declaration order, so Bminus (label "B-") is 4, after
 * D.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验项目等级
    /// </summary>
    [Label("检验项目等级")]
    public enum InspItemGrade
    {
        [Label("A")]
        A,
        [Label("B")]
        B,
        [Label("C")]
        C,
        [Label("D")]
        D,
        [Label("B-")]
        Bminus,
    }
}
