/*
 * States of a return document: created (0) and finished (10) only.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.BorrowLend
{
    public enum ReturnState
    {
        [Label("创建")]
        Created = 0,

        [Label("完工")]
        Finished = 10,
    }
}
