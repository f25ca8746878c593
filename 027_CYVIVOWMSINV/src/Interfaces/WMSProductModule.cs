/*
 * Warehouse modules whose label names the refused operation in serial-number errors.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 序列号操作所在的仓储业务模块
    /// </summary>
    public enum WMSProductModule
    {
        [Label("库存移动")]
        InventoryMove = 1,
    }
}
