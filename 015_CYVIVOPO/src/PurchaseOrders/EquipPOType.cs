/*
 * Defines three labelled kinds of purchase order for display and selection.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders
{
    public enum EquipPOType
    {
        [Label("普通采购")]
        Ordinary,
        [Label("设备费用采购")]
        EquipCost,
        [Label("设备资产采购")]
        EquipAsset
    }
}
