/*
 * States of a freeze document: created (1) and finished (10).
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Frozen
{
    public enum FrozenState
    {
        [Label("创建")]
        Create = 1,

        [Label("完工")]
        Finish = 10
    }
}
