/*
 * Defines a read-only summary of stock per warehouse and item, shown beside that item's stock
 * limits and built as a database view. RiskOnhandListConfig maps the entity onto a query that
 * joins location-level on-hand rows with ItemIOLimit rows on matching item and warehouse. That
 * query groups by warehouse and item, sums Qty and takes the largest value of each limit.
 * WarehouseId and ItemId are nullable reference ids, and their Warehouse and Item references feed
 * the view properties for codes, names, type, specification and unit.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Statistics;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.MetaModel;
using CYVIVO.Common.Prints;
using System.Linq.Expressions;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Statistics.Risk
{
    /// <summary>
    /// 风险库存汇总清单
    /// </summary>
    [ConditionQueryType(typeof(RiskOnhandListCriteria))]
    [RootEntity]
    [Label("风险库存汇总清单")]
    [BillPrintable(typeof(RiskOnhandListPrintable))]
    [DisplayMember("Id")]
    [Serializable]
    public class RiskOnhandList : Entity<double>
    {
        /// <summary>
        /// 仓库编嶝
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<RiskOnhandList>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 仓库编嶝
        /// </summary>
        public double? WarehouseId
        {
            // Reads the nullable reference id and casts it to double?, matching the double id type
            // used throughout.
            get => (double?)GetRefNullableId(WarehouseIdProperty);
            set => SetRefNullableId(WarehouseIdProperty, value);
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<RiskOnhandList>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // WarehouseProperty is registered with WarehouseIdProperty as its id, pairing this
            // reference with WarehouseId above.
            get => GetRefEntity(WarehouseProperty);
            set => SetRefEntity(WarehouseProperty, value);
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<RiskOnhandList>.RegisterView(
                       e => e.WarehouseCode,
                       p => p.Warehouse.Code);
        /// <summary>
        /// A view property with no setter: its value comes from the linked Warehouse's Code through
        /// the expression registered above.
        /// </summary>
        public string WarehouseCode => GetProperty(WarehouseCodeProperty);

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<RiskOnhandList>.RegisterView(
                          e => e.WarehouseName,
                          p => p.Warehouse.Name);
        public string WarehouseName => GetProperty(WarehouseNameProperty);

        /// <summary>
        /// 物料编嶝
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<RiskOnhandList>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料编嶝
        /// </summary>
        public double? ItemId
        {
            get => (double?)GetRefNullableId(ItemIdProperty);
            set => SetRefNullableId(ItemIdProperty, value);
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<RiskOnhandList>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType> ItemTypeProperty = P<RiskOnhandList>.RegisterView(
                       e => e.ItemType,
                       p => p.Item.Type);
        /// <summary>
        /// Mirrors the linked item's Type; the criteria class declares a nullable ItemType of the
        /// same enum.
        /// </summary>
        public ItemType ItemType => GetProperty(ItemTypeProperty);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<RiskOnhandList>.RegisterView(
                       e => e.ItemCode,
                       p => p.Item.Code);
        public string ItemCode => GetProperty(ItemCodeProperty);

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<RiskOnhandList>.RegisterView(
                          e => e.ItemName,
                          p => p.Item.Name);
        public string ItemName => GetProperty(ItemNameProperty);

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<RiskOnhandList>.RegisterView(
                          e => e.ItemSpecificationModel,
                          p => p.Item.SpecificationModel);
        public string ItemSpecificationModel => GetProperty(ItemSpecificationModelProperty);

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<RiskOnhandList>.RegisterView(
                          e => e.ItemUnitName,
                          p => p.Item.Unit.Name);
        /// <summary>
        /// Reaches two references deep, through Item and then the item's Unit, to take the unit
        /// name.
        /// </summary>
        public string ItemUnitName => GetProperty(ItemUnitNameProperty);

        /// <summary>
        /// 安全库存数
        /// </summary>
        [Label("安全库存数")]
        public static readonly Property<decimal?> SafetyStockQtyProperty = P<RiskOnhandList>.Register(e => e.SafetyStockQty);
        /// <summary>
        /// Safety stock, like MinStockQty and MaxStockQty, comes from the joined ItemIOLimit rows
        /// as the MAX per warehouse-item group, so if several limit rows match a group, the largest
        /// of each is shown.
        /// </summary>
        public decimal? SafetyStockQty
        {
            get => GetProperty(SafetyStockQtyProperty);
            set => SetProperty(SafetyStockQtyProperty, value);
        }

        /// <summary>
        /// 最低存量
        /// </summary>
        [Label("最低存量")]
        [MinValue(0)]
        public static readonly Property<decimal?> MinStockQtyProperty = P<RiskOnhandList>.Register(e => e.MinStockQty);
        /// <summary>
        /// Carries a MinValue(0) attribute, which the other limit fields lack.
        /// </summary>
        public decimal? MinStockQty
        {
            get => GetProperty(MinStockQtyProperty);
            set => SetProperty(MinStockQtyProperty, value);
        }

        /// <summary>
        /// 最高存量
        /// </summary>
        [Label("最高存量")]
        public static readonly Property<decimal?> MaxStockQtyProperty = P<RiskOnhandList>.Register(e => e.MaxStockQty);
        public decimal? MaxStockQty
        {
            get => GetProperty(MaxStockQtyProperty);
            set => SetProperty(MaxStockQtyProperty, value);
        }

        /// <summary>
        /// 实际库存数
        /// </summary>
        [Label("实际库存数")]
        public static readonly Property<decimal> QtyProperty = P<RiskOnhandList>.Register(e => e.Qty);
        /// <summary>
        /// Non-nullable sum of LocationOnhand.Qty across one warehouse and item; for example,
        /// location rows of 5 and 3 for the same pair give a Qty of 8.
        /// </summary>
        public decimal Qty
        {
            get => GetProperty(QtyProperty);
            set => SetProperty(QtyProperty, value);
        }

        /// <summary>
        /// Nested configuration that maps the entity onto a query instead of a table.
        /// </summary>
        internal class RiskOnhandListConfig : EntityConfig<RiskOnhandList>
        {
            protected override void ConfigMeta()
            {
                // The anonymous members pair with the entity's properties, Warehouse_Id with
                // WarehouseId and Max_Stock_Qty with MaxStockQty, for MapAllProperties. Because a
                // grouped row has no single id of its own, id takes the largest on-hand row id in
                // the group. Where drops entries whose Qty is zero or less, and GroupBy collapses
                // the rest to one row per warehouse and item pair.
                base.Meta.MapView(() => DB.Query<CYVIVO.Inventory.Onhands.LocationOnhand>()
                              .Join<WMS.Common.ItemIOLimit>((p, m) => p.ItemId == m.ItemId && p.WarehouseId == m.WarehouseId)
                              .Select((p, m) => new
                              {
                                  id = p.Id.MAX(),
                                  Warehouse_Id = p.WarehouseId,
                                  Item_Id = p.ItemId,
                                  Qty = p.Qty.SUM(),
                                  Max_Stock_Qty = m.MaxStockQty.MAX(),
                                  Min_Stock_Qty = m.MinStockQty.MAX(),
                                  Safety_Stock_Qty = m.SafetyStockQty.MAX()
                              }).Where(p => p.Qty > 0).GroupBy(p => new { p.WarehouseId, p.ItemId }).ToQuery())
                              .MapAllProperties();
            }
        }
    }
}
