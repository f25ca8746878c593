/*
 * Lists how finely count lines are grouped by stock dimension. Each alias equals its main value,
 * so every name in a group compares equal to the others.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点细度：盘点明细按哪些库存维度汇总。
    /// 各处叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum CountDimension
    {
        [Label("明细")]
        All = 0,
        /// <summary>
        /// Because these aliases all equal 0, formatting the value yields a single name, and a
        /// switch cannot list two of them as separate cases.
        /// </summary>
        None = All, Whole = All, Detail = All, Line = All, Goods = All, Dimension_Default = All, LPN = All,

        [Label("仓库+物料")]
        Warehouse = 1,
        Item = Warehouse, ItemId = Warehouse, Dimension_Warehouse = Warehouse, Shelves = Warehouse,

        [Label("库区+物料")]
        Area = 2,
        StorageArea = Area, ItemArea = Area, Dimension_Area = Area,

        [Label("库位+物料")]
        Location = 3,
        StorageLocation = Location, ItemAreaLoc = Location, Dimension_Location = Location,

        [Label("仓库+物料+批次")]
        Lot = 4,
        Dimension_Lot = Lot,

        [Label("库位+物料+批次")]
        LocationLot = 5,
        StorageLot = LocationLot, LocationAndLot = LocationLot, ItemAreaLocBatch = LocationLot, Dimension_Location_Lot = LocationLot,

        /// <summary>
        /// WarehouseLot (6) is a different value from Lot (4), even though both labels combine
        /// warehouse and lot.
        /// </summary>
        [Label("仓库批次")]
        WarehouseLot = 6,
        WHLot = WarehouseLot,

        [Label("库区SKU")]
        AreaSUKU = 7,

        [Label("库位SKU")]
        LocationSKU = 8,
    }
}
