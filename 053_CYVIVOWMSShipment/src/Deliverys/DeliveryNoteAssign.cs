/*
 * Records one stock allocation for a delivery note: which lot-and-LPN on-hand record, item,
 * warehouse, storage area, location and lot supply a quantity to a given delivery note detail
 * line, along with order, notice and roll-range text. Every value sits in a statically registered
 * managed property. Each reference is a pair: a double-keyed id property, and an entity property
 * registered against it, used through GetRefId/SetRefId and GetRefEntity/SetRefEntity. The lot is
 * held twice, as the LotId reference and as a stored LotCode string. The four Item views at the
 * end are read-only and are derived from the Item reference.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using System;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// 交货单库存明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("交货单库存明细")]
    public partial class DeliveryNoteAssign : DataEntity
    {

        #region 交货单Id

        /// <summary>
        /// <see cref="DeliveryNoteId"/> 的属性信息。
        /// </summary>
        [Label("交货单Id")]
        public static readonly IRefIdProperty DeliveryNoteIdProperty =
            P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.DeliveryNoteId, ReferenceType.Parent);

        /// <summary>
        /// 获取或设置相应的 交货单。
        /// </summary>
        [Display]
        public double DeliveryNoteId
        {
            get { return GetRefId(DeliveryNoteIdProperty); }
            set { SetRefId(DeliveryNoteIdProperty, value); }
        }

        /// <summary>
        /// Registered against DeliveryNoteIdProperty, so the entity returned is the one keyed by
        /// DeliveryNoteId.
        /// </summary>
        public static readonly RefEntityProperty<DeliveryNote> DeliveryNoteProperty =
    P<DeliveryNoteAssign>.RegisterRef(e => e.DeliveryNote, DeliveryNoteIdProperty);

        /// <summary>
        /// 获取或设置相应的交货单。
        /// </summary>
        public DeliveryNote DeliveryNote
        {
            // Reading DeliveryNoteId gives only the key; this getter goes through the entity
            // property instead.
            get { return GetRefEntity(DeliveryNoteProperty); }
            set { SetRefEntity(DeliveryNoteProperty, value); }
        }

        #endregion

        #region 交货单明细行

        /// <summary>
        /// <see cref="DeliveryNoteDetailId"/> 的属性信息。
        /// </summary>
        [Label("交货单明细行")]
        public static readonly IRefIdProperty DeliveryNoteDetailIdProperty = P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.DeliveryNoteDetailId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的 交货单明细行。
        /// </summary>
        [Display]
        public double DeliveryNoteDetailId
        {
            // Key of the delivery note detail line this allocation serves. It is registered as
            // ReferenceType.Normal, unlike the Parent-typed delivery-note key, so the detail line
            // is referenced but is not the owner.
            get { return GetRefId(DeliveryNoteDetailIdProperty); }
            set { SetRefId(DeliveryNoteDetailIdProperty, value); }
        }

        /// <summary>
        /// <see cref="DeliveryNoteDetail"/> 的属性信息。
        /// </summary>
        public static readonly RefEntityProperty<DeliveryNoteDetail> DeliveryNoteDetailProperty = P<DeliveryNoteAssign>.RegisterRef(e => e.DeliveryNoteDetail, DeliveryNoteDetailIdProperty);

        /// <summary>
        /// 获取或设置相应的交货单明细行。
        /// </summary>
        public DeliveryNoteDetail DeliveryNoteDetail
        {
            // Entity side of the detail-line reference, built on DeliveryNoteDetailIdProperty.
            get { return GetRefEntity(DeliveryNoteDetailProperty); }
            set { SetRefEntity(DeliveryNoteDetailProperty, value); }
        }
        /// <summary>
        /// <see cref="LineNo"/> 的属性信息。
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<DeliveryNoteAssign>.Register(e => e.LineNo);

        /// <summary>
        /// 获取或设置 行号。
        /// </summary>
        [Display]
        [AlwaysValidate]
        public string LineNo
        {
            // Stored as a string rather than a number, so any comparison is textual and "10"
            // orders before "9". The property also carries AlwaysValidate.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        #endregion

        #region 物料

        /// <summary>
        /// Labelled as the item code, but it holds the item's numeric key; the readable code is the
        /// ItemCode view further down.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的物料Id。
        /// </summary>
        [Display]
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the item reference; ItemCode, ItemName, ItemUnitName and
        /// ItemSpecificationModel all read through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
    P<DeliveryNoteAssign>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 获取或设置相应的物料。
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region 库存
        /// <summary>
        /// Key of the lot-and-LPN on-hand record the quantity is drawn from, held as a plain
        /// reference like the other non-owner keys.
        /// </summary>
        [Label("批次和Lpn库存")]
        public static readonly IRefIdProperty LotLpnOnhandIdProperty =
            P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.LotLpnOnhandId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的批次和Lpn库存Id。
        /// </summary>
        [Display]
        public double LotLpnOnhandId
        {
            get { return GetRefId(LotLpnOnhandIdProperty); }
            set { SetRefId(LotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// Resolves the on-hand record keyed by LotLpnOnhandId.
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty =
            P<DeliveryNoteAssign>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);

        /// <summary>
        /// 获取或设置相应的 批次和Lpn库存。
        /// </summary>
        public LotLpnOnhand LotLpnOnhand
        {
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set { SetRefEntity(LotLpnOnhandProperty, value); }
        }
        #endregion
        #region 订单明细可用数量

        /// <summary>
        /// A decimal, so fractional quantities such as 12.75 are held exactly, without binary
        /// rounding. Nothing in this class bounds the value or ties it to the on-hand record's
        /// quantity.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> AvailableQtyProperty =
            P<DeliveryNoteAssign>.Register(e => e.AvailableQty);

        /// <summary>
        /// 获取或设置 订单明细可用数量。
        /// </summary>
        [Display]
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        #endregion

        #region 仓库

        /// <summary>
        /// <see cref="WarehouseId"/> 的属性信息。
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty =
            P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的仓库Id。
        /// </summary>
        [Display]
        public double WarehouseId
        {
            // Warehouse key. Together with StorageAreaId, StorageLocationId and LotId it locates
            // the stock. Each is stored as its own reference, and nothing here checks that they
            // agree with one another or with LotLpnOnhand.
            get { return GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// <see cref="Warehouse"/> 的属性信息。
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty =
            P<DeliveryNoteAssign>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 获取或设置相应的仓库。
        /// </summary>
        public Warehouse Warehouse
        {
            // Resolves the warehouse keyed by WarehouseId through WarehouseProperty.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion

        #region 库区
        /// <summary>
        /// Storage area key, a plain reference set independently of WarehouseId.
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty =
            P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.StorageAreaId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的库区id。
        /// </summary>
        [Display]
        public double StorageAreaId
        {
            get { return GetRefId(StorageAreaIdProperty); }
            set { SetRefId(StorageAreaIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the storage-area reference.
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty =
    P<DeliveryNoteAssign>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);

        /// <summary>
        /// 获取或设置相应的库区。
        /// </summary>
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }
        #endregion
        #region 库位
        /// <summary>
        /// Storage location key, kept alongside the area and warehouse keys rather than derived
        /// from them.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty =
            P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的库位id。
        /// </summary>
        [Display]
        public double StorageLocationId
        {
            get { return GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the storage-location reference.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty =
    P<DeliveryNoteAssign>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);

        /// <summary>
        /// 获取或设置相应的库位。
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        #endregion

        #region 批次
        /// <summary>
        /// Lot key. LotCode below keeps the lot number as separate text, so the two are stored side
        /// by side and LotCode is not read from Lot.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty =
            P<DeliveryNoteAssign>.RegisterRefId<double>(e => e.LotId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的批次Id。
        /// </summary>
        [Display]
        public double LotId
        {
            get { return GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }

        /// <summary>
        /// <see cref="Lot"/> 的属性信息。
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty =
    P<DeliveryNoteAssign>.RegisterRef(e => e.Lot, LotIdProperty);

        /// <summary>
        /// 获取或设置相应的批次。
        /// </summary>
        public Lot Lot
        {
            // LotCode is a stored field, not a view over this reference, so changing LotId does
            // not update it within this class.
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        #region 批次号

        /// <summary>
        /// Registered with Register, not RegisterView, so the value must be set explicitly rather
        /// than following the Lot reference.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty =
            P<DeliveryNoteAssign>.Register(e => e.LotCode);

        /// <summary>
        /// 获取或设置 批次号。
        /// </summary>
        [Display]
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        #endregion

        #endregion
        #region 订单号

        /// <summary>
        /// Labelled as the sales order number although the property is named ProjectNo; it is free
        /// text with no reference to an order entity.
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> ProjectNoProperty =
            P<DeliveryNoteAssign>.Register(e => e.ProjectNo);

        /// <summary>
        /// 获取或设置 销售订单号。
        /// </summary>
        [Display]
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        #endregion
        #region 通知单号

        /// <summary>
        /// Notice number kept as free text, not as a reference to a notice entity.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> TaskNoProperty =
            P<DeliveryNoteAssign>.Register(e => e.TaskNo);

        /// <summary>
        /// 获取或设置 通知单号。
        /// </summary>
        [Display]
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        #endregion
        #region 卷号段

        /// <summary>
        /// Roll number range held as a single string; this class neither splits nor validates it.
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty =
    P<DeliveryNoteAssign>.Register(e => e.VolumeNo);

        /// <summary>
        /// 获取或设置 卷号段。
        /// </summary>
        [Display]
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }
        #endregion
        
        #region  物料编码 物料表非持久
        /// <summary>
        /// View property computed from Item.Code through the item reference, hence the getter-only
        /// ItemCode.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<DeliveryNoteAssign>.RegisterView(e=>e.ItemCode,p=>p.Item.Code);

        /// <summary>
        /// 获取 物料编码。
        /// </summary>
        [Display]
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }
        #endregion
        #region  物料名称 物料表非持久
        /// <summary>
        /// Same view pattern, taken from Item.Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<DeliveryNoteAssign>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 获取 物料名称。
        /// </summary>
        [Display]
        public string ItemName { get { return GetProperty(ItemNameProperty); } }
        #endregion
        #region  主单位 物料表非持久
        /// <summary>
        /// Reaches two references deep, first Item and then its Unit, to take the unit name. For
        /// example, an item whose unit is named kg yields an ItemUnitName of kg.
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty =
            P<DeliveryNoteAssign>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// 获取 主单位。
        /// </summary>
        [Display]
        public string ItemUnitName { get { return GetProperty(ItemUnitNameProperty); } }
        #endregion
        #region  规格型号 物料表非持久
        /// <summary>
        /// View over Item.SpecificationModel, read-only like the other item views.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<DeliveryNoteAssign>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 获取 规格型号。
        /// </summary>
        [Display]
        public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } }
        #endregion
    }
}
