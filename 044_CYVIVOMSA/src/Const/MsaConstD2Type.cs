/*
 * Kinds of constant table, labelled d2, cd, V and d2*, with D2s standing for d2*.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Const
{
    /// <summary>
    /// 根据测量次数和样本所查的表类型
    /// </summary>
    public enum MsaConstD2Type
    {
        [Label("d2")]
        D2 = 0,
        [Label("cd")]
        Cd = 1,
        [Label("V")]
        V = 2,
        [Label("d2*")]
        D2s = 3,
    }
}
