/*
 * Defines the stored inventory record that holds either warehouse stock or online inventory,
 * together with the table mapping it is saved through. Each field is a static property descriptor
 * registered against the entity, and its CLR property reads and writes the value only through
 * GetProperty and SetProperty. The quantities, order numbers, extension attributes and type are
 * plain stored values. Item, warehouse and workshop are reference pairs made of an id property and
 * an entity property bound to it. The read-only name, code and type fields are view properties
 * that take their values through those references. RealtimeInventoryConfig maps every registered
 * property to table APS_RT_INV, and ConditionQueryType ties list queries to
 * RealtimeInventoryCriteria.
 */
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Resources.Enterprises;
using static CYVIVO.Domain.P<CYVIVO.APS.Kitting.RealtimeInventorys.RealtimeInventory>;
using System;

namespace CYVIVO.APS.Kitting.RealtimeInventorys
{
    /// <summary>
    /// 实时库存
    ///     可以代表实时库存也可以代表在线库存
    /// </summary>
    [ConditionQueryType(typeof(RealtimeInventoryCriteria))]
    [RootEntity]
    [Serializable]
    [Label("实时库存")]
    public class RealtimeInventory : DataEntity
    {
        /// <summary>
        /// Starts every new record with all four quantity fields explicitly set to zero before any
        /// mapping code fills them in.
        /// </summary>
        public RealtimeInventory()
        {
            AllottedQty = 0;
            AvailableQty = 0;
            FreezingQty = 0;
            Quantity = 0;
        }

        #region 属性定义

        /// <summary>
        /// RealtimeInventoryService fills this from the work order number of the incoming info, and
        /// the supply extraction passes it on as the supply's source order.
        /// </summary>
        [Label("工单编号")]
        public static readonly Property<string> WoNoProperty = Register(e => e.WoNo);
        /// <summary>
        /// 工单编号
        /// </summary>
        public string WoNo
        {
            get { return GetProperty<string>(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        /// <summary>
        /// The service's mapping from an incoming info never assigns this; the supply extraction
        /// copies the value it reads into SupplyInfo.SpecialNo.
        /// </summary>
        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = Register(e => e.SpecialNo);
        /// <summary>
        /// 专用号
        /// 实时库存对应的来源单
        /// </summary>
        public string SpecialNo
        {
            get { return GetProperty<string>(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }


        /// <summary>
        /// Total quantity copied from the source Qty; for online records the service also copies it
        /// into AvailableQty.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QuantityProperty = Register(e => e.Quantity);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity
        {
            get { return GetProperty<decimal>(QuantityProperty); }
            set { SetProperty(QuantityProperty, value); }
        }

        /// <summary>
        /// Copied unchanged from the source AllottedQty during synchronisation.
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = Register(e => e.AllottedQty);
        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AllottedQty
        {
            get { return GetProperty<decimal>(AllottedQtyProperty); }
            set { SetProperty(AllottedQtyProperty, value); }
        }

        /// <summary>
        /// Copied unchanged from the source FreezingQty during synchronisation.
        /// </summary>
        [Label("冻结数量")]
        public static readonly Property<decimal> FreezingQtyProperty = Register(e => e.FreezingQty);
        /// <summary>
        /// 冻结数量
        /// </summary>
        public decimal FreezingQty
        {
            get { return GetProperty<decimal>(FreezingQtyProperty); }
            set { SetProperty(FreezingQtyProperty, value); }
        }

        /// <summary>
        /// This is the quantity the supply extraction offers as available supply, so for online
        /// records it equals Quantity rather than the source's own available figure.
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = Register(e => e.AvailableQty);
        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvailableQty
        {
            get { return GetProperty<decimal>(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// The service sets Inv for source type Inventory and Online for source type Online; any
        /// other source type leaves this at its default.
        /// </summary>
        [Label("实时库存类别")]
        public static readonly Property<RealtimeInventoryType> RealtimeInventoryTypeProperty = Register(e => e.RealtimeInventoryType);
        /// <summary>
        /// 实时库存类别
        /// </summary>
        public RealtimeInventoryType RealtimeInventoryType
        {
            get { return GetProperty<RealtimeInventoryType>(RealtimeInventoryTypeProperty); }
            set { SetProperty(RealtimeInventoryTypeProperty, value); }
        }

        /// <summary>
        /// Unlike the warehouse and workshop ids, this id is a non-nullable double, so every record
        /// carries an item id.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Item entity resolved through ItemIdProperty; the ItemName, ItemCode, ItemType and
        /// ItemEnableExtendProperty view properties all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// When this is non-empty the service sets ItemEnableExtendProperty to true, and the
        /// extraction parses it together with ItemId into a property list.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty<string>(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Copied unchanged from the source info's ItemExtPropName.
        /// </summary>
        [Label(" 扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty<string>(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// View property over Item.EnableExtendProperty that still has a setter; the service writes
        /// true here whenever ItemExtProp is not empty.
        /// </summary>
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        public bool ItemEnableExtendProperty
        {
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
            set { SetProperty(ItemEnableExtendPropertyProperty, value); }
        }

        /// <summary>
        /// Nullable because the service assigns it only when the source warehouse id is greater
        /// than zero, so a source id of 0 leaves this null.
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Nullable for the same reason as WarehouseId: a source workshop id of 0 or less is never
        /// assigned.
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        public double? WorkShopId
        {
            get { return (double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// Workshop as an Enterprise entity, resolved through WorkShopIdProperty and read by
        /// WorkShopName.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// Getter only; the value comes from Item.Name through the view registration, not from a
        /// stored column.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Getter only; the value is taken from Item.Code through the item reference.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemCodeProperty = RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Taken from Warehouse.Code; the extraction passes this code into
        /// SupplyInfo.WarehouseCode.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// Getter only; mirrors Item.Type through the item reference.
        /// </summary>
        [Label("基本类型")]
        public static readonly Property<ItemType> ItemTypeProperty = RegisterView(e => e.ItemType, p => p.Item.Type);
        public ItemType ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
        }

        /// <summary>
        /// Getter only; mirrors Warehouse.Name through the warehouse reference.
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// Getter only; mirrors WorkShop.Name through the workshop reference.
        /// </summary>
        [Label("车间名称")]
        public static readonly Property<string> WorkShopNameProperty = RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);
        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
        }
        #endregion 属性定义

    }

    /// <summary>
    /// Persistence configuration that the entity framework picks up for RealtimeInventory.
    /// </summary>
    internal class RealtimeInventoryConfig : EntityConfig<RealtimeInventory>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property, including the view properties, onto table
            // APS_RT_INV.
            Meta.MapTable("APS_RT_INV").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
