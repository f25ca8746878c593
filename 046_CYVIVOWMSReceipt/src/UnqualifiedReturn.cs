/*
 * Whether a return order exists for unqualified goods: Finish is 0 and UnFinish is 1.
 */
using CYVIVO.WMS.Common;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Receipt
{
    public enum UnqualifiedReturn
    {
        [Label("不合格已建退料单")]
        Finish = 0,
        [Label("不合格未建退料单")]
        UnFinish = 1,
    }
}
