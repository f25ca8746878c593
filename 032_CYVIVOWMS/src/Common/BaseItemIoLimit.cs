/*
 * Abstract base entity for per-item, per-warehouse receiving and issuing limits, shared by the
 * entities that derive from it. Each reference is stored as a pair: an id property registered with
 * RegisterRefId and an entity property registered with RegisterRef against that id, so both sides
 * use the same stored key. The item id is non-nullable, while the warehouse, default area and
 * default location ids are nullable. A limit therefore always names an item but may leave the
 * other references unset. The read-only view properties at the end have no setters and take their
 * values through the Item and Warehouse references.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 物料在某仓库的收发限制的公共部分：哪个物料（含扩展属性）、哪个仓库，入库/出库上限（按倍数或绝对量），
    /// 默认收货库区与库位，补货与安全库存设置。
    /// </summary>
    [Serializable]
    [Label("物料收发限制")]
    public abstract class BaseItemIoLimit : DataEntity
    {
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BaseItemIoLimit>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // Casts the stored id to a non-nullable double, unlike the nullable getters used for
            // warehouse, area and location.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the item reference, bound to ItemIdProperty, so assigning an Item here
        /// and assigning ItemId both address the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BaseItemIoLimit>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Warehouse reference id, nullable, so a limit can exist without a warehouse.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<BaseItemIoLimit>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the warehouse reference, bound to WarehouseIdProperty; WarehouseCode near
        /// the end reads through it.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<BaseItemIoLimit>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Stored form of the item's extended property, kept as text beside the item id.
        /// ItemExtPropName holds the display form, and each has its own setter, so this class does
        /// not keep the two in step.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<BaseItemIoLimit>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<BaseItemIoLimit>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// The receiving cap comes in two nullable forms: this one is a multiple labelled in
        /// percent, and MaxInUpLimit is an absolute quantity; either may be null.
        /// </summary>
        [Label("入库上限倍数(%)")]
        public static readonly Property<decimal?> InUpLimitMultipleProperty = P<BaseItemIoLimit>.Register(e => e.InUpLimitMultiple);
        /// <summary>
        /// 入库上限倍数(%)
        /// </summary>
        public decimal? InUpLimitMultiple
        {
            get { return GetProperty(InUpLimitMultipleProperty); }
            set { SetProperty(InUpLimitMultipleProperty, value); }
        }

        [Label("入库上限数量")]
        public static readonly Property<decimal?> MaxInUpLimitProperty = P<BaseItemIoLimit>.Register(e => e.MaxInUpLimit);
        /// <summary>
        /// 入库上限数量
        /// </summary>
        public decimal? MaxInUpLimit
        {
            get { return GetProperty(MaxInUpLimitProperty); }
            set { SetProperty(MaxInUpLimitProperty, value); }
        }

        /// <summary>
        /// Issuing counterpart of the receiving pair above: a percentage multiple plus an absolute
        /// quantity, both nullable.
        /// </summary>
        [Label("出库上限倍数(%)")]
        public static readonly Property<decimal?> OutUpLimitMultipleProperty = P<BaseItemIoLimit>.Register(e => e.OutUpLimitMultiple);
        /// <summary>
        /// 出库上限倍数(%)
        /// </summary>
        public decimal? OutUpLimitMultiple
        {
            get { return GetProperty(OutUpLimitMultipleProperty); }
            set { SetProperty(OutUpLimitMultipleProperty, value); }
        }

        [Label("出库上限数量")]
        public static readonly Property<decimal?> MaxOutUpLimitProperty = P<BaseItemIoLimit>.Register(e => e.MaxOutUpLimit);
        /// <summary>
        /// 出库上限数量
        /// </summary>
        public decimal? MaxOutUpLimit
        {
            get { return GetProperty(MaxOutUpLimitProperty); }
            set { SetProperty(MaxOutUpLimitProperty, value); }
        }

        /// <summary>
        /// Default storage area for receiving, as a nullable id followed by its entity property.
        /// </summary>
        [Label("默认库区")]
        public static readonly IRefIdProperty DefaultAreaIdProperty = P<BaseItemIoLimit>.RegisterRefId(e => e.DefaultAreaId, ReferenceType.Normal);
        /// <summary>
        /// 默认库区Id
        /// </summary>
        public double? DefaultAreaId
        {
            get { return (double?)GetRefNullableId(DefaultAreaIdProperty); }
            set { SetRefNullableId(DefaultAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> DefaultAreaProperty = P<BaseItemIoLimit>.RegisterRef(e => e.DefaultArea, DefaultAreaIdProperty);
        /// <summary>
        /// 默认库区
        /// </summary>
        public StorageArea DefaultArea
        {
            get { return GetRefEntity(DefaultAreaProperty); }
            set { SetRefEntity(DefaultAreaProperty, value); }
        }

        /// <summary>
        /// Default storage location, using the same nullable id-plus-entity pairing as the area;
        /// the area and location are separate references, and this class does not relate one to the
        /// other.
        /// </summary>
        [Label("默认库位")]
        public static readonly IRefIdProperty DefaultLocationIdProperty = P<BaseItemIoLimit>.RegisterRefId(e => e.DefaultLocationId, ReferenceType.Normal);
        /// <summary>
        /// 默认库位Id
        /// </summary>
        public double? DefaultLocationId
        {
            get { return (double?)GetRefNullableId(DefaultLocationIdProperty); }
            set { SetRefNullableId(DefaultLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> DefaultLocationProperty = P<BaseItemIoLimit>.RegisterRef(e => e.DefaultLocation, DefaultLocationIdProperty);
        /// <summary>
        /// 默认库位
        /// </summary>
        public StorageLocation DefaultLocation
        {
            get { return GetRefEntity(DefaultLocationProperty); }
            set { SetRefEntity(DefaultLocationProperty, value); }
        }

        /// <summary>
        /// Replenishment flag, a plain non-nullable bool, unlike the nullable quantity fields.
        /// </summary>
        [Label("是否补货")]
        public static readonly Property<bool> IsReplenishProperty = P<BaseItemIoLimit>.Register(e => e.IsReplenish);
        /// <summary>
        /// 是否补货
        /// </summary>
        public bool IsReplenish
        {
            get { return GetProperty(IsReplenishProperty); }
            set { SetProperty(IsReplenishProperty, value); }
        }

        /// <summary>
        /// Whether stock that is currently in an operation may take part in allocation.
        /// </summary>
        [Label("作业中库存是否参与分配")]
        public static readonly Property<bool> IsAlotInvInOperationProperty = P<BaseItemIoLimit>.Register(e => e.IsAlotInvInOperation);
        /// <summary>
        /// 作业中库存是否参与分配
        /// </summary>
        public bool IsAlotInvInOperation
        {
            get { return GetProperty(IsAlotInvInOperationProperty); }
            set { SetProperty(IsAlotInvInOperationProperty, value); }
        }

        /// <summary>
        /// Safety, minimum and maximum stock are independent nullable decimals, and nothing in this
        /// class relates them to one another.
        /// </summary>
        [Label("安全库存")]
        public static readonly Property<decimal?> SafetyStockQtyProperty = P<BaseItemIoLimit>.Register(e => e.SafetyStockQty);
        /// <summary>
        /// 安全库存
        /// </summary>
        public decimal? SafetyStockQty
        {
            get { return GetProperty(SafetyStockQtyProperty); }
            set { SetProperty(SafetyStockQtyProperty, value); }
        }

        [Label("最小库存")]
        public static readonly Property<decimal?> MinStockQtyProperty = P<BaseItemIoLimit>.Register(e => e.MinStockQty);
        /// <summary>
        /// 最小库存
        /// </summary>
        public decimal? MinStockQty
        {
            get { return GetProperty(MinStockQtyProperty); }
            set { SetProperty(MinStockQtyProperty, value); }
        }

        [Label("最大库存")]
        public static readonly Property<decimal?> MaxStockQtyProperty = P<BaseItemIoLimit>.Register(e => e.MaxStockQty);
        /// <summary>
        /// 最大库存
        /// </summary>
        public decimal? MaxStockQty
        {
            get { return GetProperty(MaxStockQtyProperty); }
            set { SetProperty(MaxStockQtyProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarksProperty = P<BaseItemIoLimit>.Register(e => e.Remarks);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get { return GetProperty(RemarksProperty); }
            set { SetProperty(RemarksProperty, value); }
        }

        /// <summary>
        /// Read-only view property registered with RegisterView on the path Item.Code, so it has no
        /// setter and its value comes through the Item reference, not a field of its own.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BaseItemIoLimit>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Same view pattern, for the item name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BaseItemIoLimit>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<BaseItemIoLimit>.RegisterView(e => e.ItemSpec, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
        }

        /// <summary>
        /// View of the item's type, typed as the ItemType enum rather than as text.
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty = P<BaseItemIoLimit>.RegisterView(e => e.ItemType, p => p.Item.Type);
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
        }

        /// <summary>
        /// View that goes two references deep, through Item.Unit to the unit's name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<BaseItemIoLimit>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        /// The only view over the warehouse reference; because WarehouseId is nullable, there may
        /// be no warehouse for it to read from.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<BaseItemIoLimit>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }
    }
}
