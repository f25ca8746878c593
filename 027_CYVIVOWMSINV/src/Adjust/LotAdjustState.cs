/*
 * States of a lot split or merge: created (10) and finished (20) only.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 拆批/组批
    /// </summary>
    public enum LotAdjustState
    {
        [Label("创建")]
        Create = 10,

        [Label("完工")]
        Finish = 20,
    }
}
