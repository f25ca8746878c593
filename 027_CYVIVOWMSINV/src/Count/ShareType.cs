/*
 * Says whether a count plan is kept private or shared with everyone.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 共享类型：盘点方案只给创建人用，还是所有人共用。
    /// </summary>
    public enum ShareType
    {
        [Label("不共享")]
        None = 0,

        [Label("全部共享")]
        ShareAll = 1,
    }
}
