/*
 * Root entity for a stock plan on one item, optionally scoped to a warehouse and to item extension
 * properties. It holds safety and minimum stock levels and a lazily loaded list of dated detail
 * quantities. StockPlanRule requires at least one of the two levels, QtyRule requires MinStock not
 * above SafeStock, and DetailQtyRule checks each detail against MinStock. Warehouse name, item
 * name and item source type are read-only view properties taken through the references.
 */
using System;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses;

namespace CYVIVO.APS.Kitting.StockPlans
{
    ///<summary>
    ///库存计划表
    ///</summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(StockPlanCriteria))]
    [Label("库存计划")]
    public class StockPlan : DataEntity
    {
        /// <summary>
        /// 物料 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<StockPlan>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Extension property key of the item; the existence check in StockPlanService takes it
        /// together with ItemId.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<StockPlan>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 安全库存
        /// </summary>
        [Label("安全库存")]
        public static readonly Property<decimal?> SafeStockProperty = P<StockPlan>.Register(e => e.SafeStock);
        /// <summary>
        /// Nullable; it may be left empty only when MinStock is set, as StockPlanRule enforces.
        /// </summary>
        public decimal? SafeStock
        {
            get { return GetProperty(SafeStockProperty); }
            set { this.SetProperty(SafeStockProperty, value); }
        }

        /// <summary>
        /// 最小库存
        /// </summary>
        [Label("最小库存")]
        public static readonly Property<decimal?> MinStockProperty = P<StockPlan>.Register(e => e.MinStock);
        /// <summary>
        /// Nullable; when set it must not exceed SafeStock (QtyRule) nor any detail Qty
        /// (DetailQtyRule), and a null value lets both checks pass.
        /// </summary>
        public decimal? MinStock
        {
            get { return GetProperty(MinStockProperty); }
            set { this.SetProperty(MinStockProperty, value); }
        }

        /// <summary>
        /// 获取或设置库存计划明细列表
        /// </summary>
        public static readonly ListProperty<EntityList<StockPlanDetail>> StockPlanDetailListProperty =
            P<StockPlan>.RegisterList(e => e.StockPlanDetailList);
        /// <summary>
        /// Getter only: the list is loaded on first access, and callers edit it in place because
        /// they cannot replace it.
        /// </summary>
        public EntityList<StockPlanDetail> StockPlanDetailList
        {
            get { return GetLazyList(StockPlanDetailListProperty); }
        }

        /// <summary>
        /// 获取或设置仓库Id
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<StockPlan>.RegisterRefId(e => e.WarehouseId, ReferenceType.Default);
        /// <summary>
        /// Nullable id, so a plan need not name a warehouse; Warehouse resolves through this id.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置仓库
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty =
            P<StockPlan>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 获取或设置物料Id
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<StockPlan>.RegisterRefId(e => e.ItemId, ReferenceType.Default);
        /// <summary>
        /// Non-nullable, unlike WarehouseId, so every plan references an item.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<StockPlan>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<StockPlan>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        /// <summary>
        /// View property read through the Warehouse reference; it has no setter.
        /// </summary>
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StockPlan>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<StockPlan>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
        public ItemSourceType? ItemSourceType
        {
            get { return GetProperty(ItemSourceTypeProperty); }
        }
    }
}
