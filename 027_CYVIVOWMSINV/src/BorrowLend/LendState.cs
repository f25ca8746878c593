/*
 * States of a lend document: created 0, audited 1, delivered 2 and closed 3.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.BorrowLend
{
    public enum LendState
    {
        [Label("创建")]
        Created = 0,

        [Label("审核")]
        Audited = 1,

        [Label("发货")]
        Deliveryed = 2,

        [Label("关闭")]
        Closed = 3
    }
}
