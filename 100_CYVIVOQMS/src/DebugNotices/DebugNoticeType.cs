/*
 * Bill type a debug notice belongs to: Silk 0, Lawn 1 or patrol Bill 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.DebugNotices
{
    /// <summary>
    /// 单据类型
    /// </summary>
    [Label("单据类型")]
    public enum DebugNoticeType
    {
        [Label("草丝")]
        Silk,
        [Label("草坪")]
        Lawn,
        [Label("巡检单")]
        Bill
    }
}
