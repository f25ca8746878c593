/*
 * Carries the filter values for the stock snapshot report and produces its result list. Warehouse,
 * ERP sub-warehouse, item and storage location are each kept as a nullable double id with an
 * entity reference registered over it. Specification, lot code, production lot and generation date
 * are plain strings. Fetch hands the whole criteria object to StockSnapshotController and returns
 * the list it produces.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using System;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 库存快照报表查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("库存快照报表查询实体")]
    public class StockSnapshotCritreia : Criteria
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StockSnapshotCritreia>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId
        {
            // The as double? conversion yields null when no warehouse id is stored, so an unset
            // filter reads as null instead of failing to unbox as a direct double cast would.
            get { return GetRefId(WarehouseIdProperty) as double?; }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StockSnapshotCritreia>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // Reads the Warehouse through WarehouseProperty, which shares WarehouseIdProperty with
            // WarehouseId, so picking a warehouse and setting its id fill the same filter.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// ERP子库Id
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<StockSnapshotCritreia>.RegisterRefId<double>(e => e.ErpWarehouseId);
        /// <summary>
        /// ERP子库Id
        /// </summary>
        public double? ErpWarehouseId
        {
            // Nullable like WarehouseId; a null here means no ERP sub-warehouse is chosen,
            // independently of the warehouse filter.
            get { return GetRefId(ErpWarehouseIdProperty) as double?; }
            set { SetRefId(ErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<StockSnapshotCritreia>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        /// <summary>
        /// ERP子库
        /// </summary>
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockSnapshotCritreia>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId
        {
            // The item filter follows the same pattern: a null means no item is chosen, and Item
            // resolves through ItemIdProperty.
            get { return GetRefId(ItemIdProperty) as double?; }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<StockSnapshotCritreia>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationsProperty = P<StockSnapshotCritreia>.Register(e => e.Specifications);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specifications
        {
            // Free text with no entity reference behind it; this class does no matching on it and
            // only passes it along with the rest of the criteria in Fetch.
            get { return GetProperty(SpecificationsProperty); }
            set { SetProperty(SpecificationsProperty, value); }
        }
        /// <summary>
        /// 库位Id
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StockSnapshotCritreia>.RegisterRefId<double>(e => e.StorageLocationId);
        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId
        {
            // Storage location id, nullable like the other ids, with StorageLocation registered
            // over the same id property.
            get { return GetRefId(StorageLocationIdProperty) as double?; }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StockSnapshotCritreia>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        /// <summary>
        /// 批次编码
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<StockSnapshotCritreia>.Register(e => e.LotCode);
        /// <summary>
        /// 批次编码
        /// </summary>
        public string LotCode
        {
            // Lot code is plain text, with no lot entity reference behind it.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProuctionLotProperty = P<StockSnapshotCritreia>.Register(e => e.ProuctionLot);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProuctionLot
        {
            // Named ProuctionLot here while the report row uses ProductionLot, so any code that
            // maps between the two must use each name as it stands.
            get { return GetProperty(ProuctionLotProperty); }
            set { SetProperty(ProuctionLotProperty, value); }
        }
        /// <summary>
        /// 初期账期
        /// </summary>
        [Label("初期账期")]
        public static readonly Property<string> GenerationDateProperty = P<StockSnapshotCritreia>.Register(e => e.GenerationDate);
        /// <summary>
        /// 生成日期
        /// </summary>
        public string GenerationDate
        {
            // Held as a string rather than a DateTime, so no date parsing or validation happens in
            // this class.
            get { return GetProperty(GenerationDateProperty); }
            set { SetProperty(GenerationDateProperty, value); }
        }

        /// <summary>
        /// 获取分页列表数据
        /// </summary>
        /// <returns>返回库存快照报表视图实体集合</returns>
        protected override EntityList Fetch()
        {
            // Passes this criteria object itself, with all filters as currently set, so values
            // must be assigned before the fetch runs; the controller's list is returned unchanged.
            var list = R<StockSnapshotController>().GetStockSnapshotViewModelListBy(this);
            return list;
        }
    }
}
