/*
 * Inspection result where PassB is 0 and PassA is 1, so a default value reads as PassB; Qualified
 * aliases PassA.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验结果
    /// </summary>
    [Label("检验结果")]
    public enum ZENNOTIAInspectionResult
    {
        [Label("合格A")]
        PassA = 1,
        [Label("合格B")]
        PassB = 0,
        [Label("不合格")]
        Fail = 2,
        Qualified = PassA, Eligible = PassA, Unqualified = Fail, UnEligible = Fail

    }
}
