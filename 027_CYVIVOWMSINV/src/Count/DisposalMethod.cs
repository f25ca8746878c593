/*
 * Its single option, 0, starts an OA process to adjust accounts directly.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    public enum DisposalMethod
    {
        [Label("发起OA流程直接调账")]
        CreateOA = 0,
    }
}
