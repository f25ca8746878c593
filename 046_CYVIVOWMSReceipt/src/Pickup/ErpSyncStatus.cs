/*
 * Three ERP sync states: NotSync is 0, WaitUpdate 1 and Sync 2, following declaration order.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Pickup
{
    /// <summary>
    /// Erp同步状态
    /// </summary>
    public enum ErpSyncStatus
    {
        [Label("未同步")]
        NotSync,
        [Label("待更新")]
        WaitUpdate,
        [Label("已同步")]
        Sync,
    }
}
