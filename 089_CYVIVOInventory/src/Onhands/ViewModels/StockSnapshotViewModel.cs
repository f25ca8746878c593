/*
 * Defines one row of the stock snapshot report. StockSnapshotViewModel is an entity keyed by
 * double and is linked through ConditionQueryType to StockSnapshotCritreia, whose Fetch returns
 * the report list. Every column is a registered managed property wrapped by a plain getter and
 * setter. Item, unit, warehouse, ERP sub-warehouse and storage location appear only as code and
 * name text, with no entity references on the row.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 库存快照报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(StockSnapshotCritreia))]
    [Label("库存快照报表")]
    public class StockSnapshotViewModel : Entity<double>
    {
        /// <summary>
        /// 生成日期
        /// </summary>
        [Label("生成日期")]
        public static readonly Property<DateTime?> GenerateDateTimeProperty = P<StockSnapshotViewModel>.Register(e => e.GenerateDateTime);
        /// <summary>
        /// 生成日期
        /// </summary>
        public DateTime? GenerateDateTime
        {
            // Nullable, so a row can carry no generation time at all; the criteria filters on a
            // string GenerationDate rather than this DateTime.
            get { return GetProperty(GenerateDateTimeProperty); }
            set { SetProperty(GenerateDateTimeProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<StockSnapshotViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Item code and name are text on the row, while the criteria filters by ItemId; the
            // row keeps no item id to join back on.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StockSnapshotViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationsProperty = P<StockSnapshotViewModel>.Register(e => e.Specifications);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specifications
        {
            get { return GetProperty(SpecificationsProperty); }
            set { SetProperty(SpecificationsProperty, value); }
        }
        /// <summary>
        /// 库存单位
        /// </summary>
        [Label("库存单位")]
        public static readonly Property<string> StockUnitProperty = P<StockSnapshotViewModel>.Register(e => e.StockUnit);
        /// <summary>
        /// 库存单位
        /// </summary>
        public string StockUnit
        {
            // The stock unit is a string label, not a unit reference, so Qty carries no unit
            // conversion of its own.
            get { return GetProperty(StockUnitProperty); }
            set { SetProperty(StockUnitProperty, value); }
        }
        /// <summary>
        /// 批次编码
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<StockSnapshotViewModel>.Register(e => e.LotCode);
        /// <summary>
        /// 批次编码
        /// </summary>
        public string LotCode
        {
            // Lot code and production lot are separate text columns that pair with the criteria's
            // LotCode and ProuctionLot filters.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductionLotProperty = P<StockSnapshotViewModel>.Register(e => e.ProductionLot);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductionLot
        {
            get { return GetProperty(ProductionLotProperty); }
            set { SetProperty(ProductionLotProperty, value); }
        }
        /// <summary>
        /// 现有量
        /// </summary>
        [Label("现有量")]
        public static readonly Property<decimal> QtyProperty = P<StockSnapshotViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 现有量
        /// </summary>
        public decimal Qty
        {
            // A non-nullable decimal, so every row reports a number for on-hand quantity even
            // where GenerateDateTime is null.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WareHouseCodeProperty = P<StockSnapshotViewModel>.Register(e => e.WareHouseCode);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WareHouseCode
        {
            // Warehouse code and name are stored as text; the criteria's WarehouseId filter has no
            // matching id on the row.
            get { return GetProperty(WareHouseCodeProperty); }
            set { SetProperty(WareHouseCodeProperty, value); }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WareHouseNameProperty = P<StockSnapshotViewModel>.Register(e => e.WareHouseName);
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WareHouseName
        {
            get { return GetProperty(WareHouseNameProperty); }
            set { SetProperty(WareHouseNameProperty, value); }
        }
        /// <summary>
        /// ERP子库编码
        /// </summary>
        [Label("ERP子库编码")]
        public static readonly Property<string> ErpWarehouseCodeProperty = P<StockSnapshotViewModel>.Register(e => e.ErpWarehouseCode);
        /// <summary>
        /// ERP子库编码
        /// </summary>
        public string ErpWarehouseCode
        {
            // The ERP sub-warehouse columns sit beside the warehouse ones, so a row can show both
            // levels as plain text.
            get { return GetProperty(ErpWarehouseCodeProperty); }
            set { SetProperty(ErpWarehouseCodeProperty, value); }
        }
        /// <summary>
        /// ERP子库名称
        /// </summary>
        [Label("ERP子库名称")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<StockSnapshotViewModel>.Register(e => e.ErpWarehouseName);
        /// <summary>
        /// ERP子库名称
        /// </summary>
        public string ErpWarehouseName
        {
            get { return GetProperty(ErpWarehouseNameProperty); }
            set { SetProperty(ErpWarehouseNameProperty, value); }
        }
        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<StockSnapshotViewModel>.Register(e => e.StorageLocationCode);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            // Storage location code and name are text only, like the other location columns, with
            // no StorageLocation id on the row.
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }
        /// <summary>
        /// 库位名称
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> StorageLocationNameProperty = P<StockSnapshotViewModel>.Register(e => e.StorageLocationName);
        /// <summary>
        /// 库位名称
        /// </summary>
        public string StorageLocationName
        {
            // This is the last column; a new column follows the same pairing of a static
            // registered property and a wrapper that reads and writes through it.
            get { return GetProperty(StorageLocationNameProperty); }
            set { SetProperty(StorageLocationNameProperty, value); }
        }
    }
}
