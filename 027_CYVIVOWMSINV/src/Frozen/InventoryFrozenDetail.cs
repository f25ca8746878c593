/*
 * Defines one line of an inventory freeze bill: a child record, tied to its parent InventoryFrozen
 * through a parent-type reference, that points at an on-hand stock record, its item, lot, storage
 * area and location, and holds the on-hand, available and frozen quantities plus a quantity to
 * operate on. Each value is declared as a static registered property and read or written through
 * the base class's GetProperty/SetProperty or GetRefId/GetRefEntity calls, so the framework holds
 * the state rather than instance fields. Each reference is an id property and an entity property
 * registered as a pair. Read-only view properties such as ItemCode, ErpWareHouse and
 * InventoryFrozenWarehouseId are registered with a path through a referenced entity and have no
 * setter. InventoryFrozenDetailConfig maps all of these to the INV_FROZEN_DTL table and sets
 * column lengths for three text properties.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.INV.Frozen
{
    /// <summary>
    ///   库存冻结明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("库存冻结明细")]
    public class InventoryFrozenDetail : BaseBillDetail
    {

        #region 字段
        #region 库存明细
        /// <summary>
        ///   库存明细
        /// </summary>
        [Label("库存明细")]
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<InventoryFrozenDetail>.RegisterRefId(e => e.LotLpnOnhandId);

        /// <summary>
        ///   库存明细
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty = P<InventoryFrozenDetail>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);

        /// <summary>
        ///   货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<InventoryFrozenDetail>.Register(e => e.StorerCode);
        /// <summary>
        ///   批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<InventoryFrozenDetail>.Register(e => e.LotCode);

        /// <summary>
        ///   LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<InventoryFrozenDetail>.Register(e => e.Lpn);

        /// <summary>
        ///   项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<InventoryFrozenDetail>.Register(e => e.ProjectNo);

        /// <summary>
        ///   任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<InventoryFrozenDetail>.Register(e => e.TaskNo);

        /// <summary>
        ///   现有量
        /// </summary>
        [Label("现有量")]
        public static readonly Property<decimal> QtyProperty = P<InventoryFrozenDetail>.Register(e => e.Qty);

        /// <summary>
        ///   可用量
        /// </summary>
        [Label("可用量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<InventoryFrozenDetail>.Register(e => e.AvailableQty);

        /// <summary>
        ///   冻结量
        /// </summary>
        [Label("冻结量")]
        public static readonly Property<decimal> FreezingQtyProperty = P<InventoryFrozenDetail>.Register(e => e.FreezingQty);

        /// <summary>
        ///   需操作数
        /// </summary>
        [Label("需操作数")]
        public static readonly Property<decimal?> OperationQtyProperty = P<InventoryFrozenDetail>.Register(e => e.OperationQty);

        /// <summary>
        ///   备注
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<InventoryFrozenDetail>.Register(e => e.Remark);

        /// <summary>
        /// 库区
        /// </summary>
        public static readonly IRefIdProperty StorageAreaIdProperty = P<InventoryFrozenDetail>.RegisterRefId(e => e.StorageAreaId);

        /// <summary>
        /// 库区
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<InventoryFrozenDetail>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);

        /// <summary>
        ///   内码
        /// </summary>
        public static readonly IRefIdProperty LotIdProperty = P<InventoryFrozenDetail>.RegisterRefId(e => e.LotId);

        /// <summary>
        ///   内码
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<InventoryFrozenDetail>.RegisterRef(e => e.Lot, LotIdProperty);

        /// <summary>
        ///   库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<InventoryFrozenDetail>.Register(e => e.OnhandState);

        /// <summary>
        ///   库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<InventoryFrozenDetail>.RegisterRefId(e => e.StorageLocationId);

        /// <summary>
        ///   库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<InventoryFrozenDetail>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);

        /// <summary>
        ///   状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<FrozenState> StateProperty = P<InventoryFrozenDetail>.Register(e => e.State);
        #endregion

        #region 物料

        /// <summary>
        ///   物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryFrozenDetail>.RegisterRefId(e => e.ItemId);

        /// <summary>
        ///   物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<InventoryFrozenDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        ///   物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryFrozenDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        ///   物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryFrozenDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        ///   规则型号
        /// </summary>
        [Label("规则型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InventoryFrozenDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        ///   计量单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InventoryFrozenDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        [Label("启用物料扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<InventoryFrozenDetail>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        #endregion

        #region 库存冻结

        /// <summary>
        ///   库存冻结
        /// </summary>
        public static readonly IRefIdProperty InventoryFrozenIdProperty = P<InventoryFrozenDetail>.RegisterRefId(e => e.InventoryFrozenId, ReferenceType.Parent);

        /// <summary>
        ///   库存冻结
        /// </summary>
        public static readonly RefEntityProperty<InventoryFrozen> InventoryFrozenProperty = P<InventoryFrozenDetail>.RegisterRef(e => e.InventoryFrozen, InventoryFrozenIdProperty);

        /// <summary>
        ///   库存冻结仓库
        /// </summary>
        public static readonly Property<double> InventoryFrozenWarehouseIdProperty = P<InventoryFrozenDetail>.RegisterView(e => e.InventoryFrozenWarehouseId, p => p.InventoryFrozen.WarehouseId);

        /// <summary>
        ///   物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryFrozenDetail>.Register(e => e.ItemExtProp);

        /// <summary>
        ///   物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryFrozenDetail>.Register(e => e.ItemExtPropName);
        #endregion

        #region ERP子库
        /// <summary>
        ///   ERP子库
        /// </summary>
        [Label("Erp子库")]
        public static readonly Property<string> ErpWareHouseProperty = P<InventoryFrozenDetail>.RegisterView(e => e.ErpWareHouse, p => p.StorageLocation.ErpWarehouse.Name);

        /// <summary>
        ///   生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<InventoryFrozenDetail>.RegisterView(e => e.LotAtt04, p => p.Lot.LotAtt04);

        #endregion

        #endregion

        #region 属性

        #region 库存明细

        /// <summary>
        /// 库存明细
        /// </summary>
        public double LotLpnOnhandId
        {
            // The stored reference id comes back from GetRefId and is cast to double, the id type
            // used for every reference on this line.
            get { return (double)GetRefId(LotLpnOnhandIdProperty); }
            set
            {
                // Writes only the id side of the link; LotLpnOnhandProperty was registered on this
                // same id property, so the LotLpnOnhand getter resolves its record through the
                // value written here.
                SetRefId(LotLpnOnhandIdProperty, value);
            }
        }

        /// <summary>
        /// 库存明细
        /// </summary>
        public LotLpnOnhand LotLpnOnhand
        {
            // Resolves the referenced on-hand record through LotLpnOnhandProperty, which was bound
            // to LotLpnOnhandIdProperty at registration.
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set
            {
                // Assigns the entity side of the same reference that LotLpnOnhandId exposes as a
                // number.
                SetRefEntity(LotLpnOnhandProperty, value);
            }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode
        {
            // Stored as its own value; although the line also references an on-hand record,
            // nothing in this class copies the owner code from it or keeps the two in step.
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            // The lot code is a plain stored string, separate from the LotId reference further
            // down; this class does not derive one from the other.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 现有量
        /// </summary>
        public decimal Qty
        {
            // Qty, AvailableQty and FreezingQty are three independent stored decimals; no setter
            // here compares one with another, so for example an available quantity above the
            // on-hand quantity is not rejected by this class.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 可用量
        /// </summary>
        public decimal AvailableQty
        {
            // Stored as given; it is not computed from Qty or FreezingQty here.
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// 冻结量
        /// </summary>
        public decimal FreezingQty
        {
            // Stored as given; setting it does not change Qty or AvailableQty on this line.
            get { return GetProperty(FreezingQtyProperty); }
            set { SetProperty(FreezingQtyProperty, value); }
        }

        /// <summary>
        /// 需操作数
        /// </summary>
        public decimal? OperationQty
        {
            // Nullable, unlike the other quantities, so an unset operation quantity reads as null
            // rather than 0 and callers must handle both.
            get { return GetProperty(OperationQtyProperty); }
            set { SetProperty(OperationQtyProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        public double StorageAreaId
        {
            // The storage area is a reference of its own, apart from StorageLocation; the ERP
            // sub-warehouse view follows the location, not the area.
            get { return (double)GetRefId(StorageAreaIdProperty); }
            set
            {
                SetRefId(StorageAreaIdProperty, value);
            }
        }

        /// <summary>
        /// 库区
        /// </summary>
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set
            {
                SetRefEntity(StorageAreaProperty, value);
            }
        }

        /// <summary>
        /// 内码
        /// </summary>
        public double LotId
        {
            // Reference to the Lot record; the LotAtt04 view property reads through this
            // reference.
            get { return (double)GetRefId(LotIdProperty); }
            set
            {
                SetRefId(LotIdProperty, value);
            }
        }

        /// <summary>
        /// 内码
        /// </summary>
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set
            {
                SetRefEntity(LotProperty, value);
            }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState
        {
            // Stock state of the line as an OnhandState value, kept apart from State, which holds
            // a FrozenState.
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        public double StorageLocationId
        {
            // Location reference id; ErpWareHouse reads through the location set here.
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set
            {
                SetRefId(StorageLocationIdProperty, value);
            }
        }

        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            // Entity side of the location reference, paired with StorageLocationIdProperty at
            // registration.
            get { return GetRefEntity(StorageLocationProperty); }
            set
            {
                SetRefEntity(StorageLocationProperty, value);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public FrozenState State
        {
            // Freeze state of this single line as a FrozenState value, stored per detail line.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        #endregion

        #region 物料

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // Item reference id; the five item view properties (code, name, specification model,
            // unit name, extended-property flag) all read through the Item reference set here.
            get { return (double)GetRefId(ItemIdProperty); }
            set
            {
                SetRefId(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Entity side of the item reference, paired with ItemIdProperty at registration.
            get { return GetRefEntity(ItemProperty); }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Get-only: the value comes from the registered view path Item.Code, so it changes
            // only by pointing ItemId or Item at another item, not by assignment.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 规则型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            // Follows two references, Item and then the item's Unit, and returns the unit's Name.
            get { return GetProperty(ItemUnitNameProperty); }
        }
        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        public bool EnableExtPro
        {
            // Mirrors the referenced item's EnableExtendProperty flag through its view path; there
            // is no setter.
            get { return GetProperty(EnableExtProProperty); }
        }
        #endregion

        #region 库存冻结
        /// <summary>
        /// 库存冻结
        /// </summary>
        public double InventoryFrozenId
        {
            // This id is registered with ReferenceType.Parent, which makes the InventoryFrozen
            // bill the owner of this child line.
            get { return (double)GetRefId(InventoryFrozenIdProperty); }
            set
            {
                SetRefId(InventoryFrozenIdProperty, value);
            }
        }

        /// <summary>
        /// 库存冻结
        /// </summary>
        public InventoryFrozen InventoryFrozen
        {
            // Entity side of the parent link; InventoryFrozenWarehouseId reads through it.
            get { return GetRefEntity(InventoryFrozenProperty); }
            set
            {
                SetRefEntity(InventoryFrozenProperty, value);
            }
        }

        /// <summary>
        /// 库存冻结仓库
        /// </summary>
        public double InventoryFrozenWarehouseId
        {
            // Read-only view of the parent bill's WarehouseId, reached through the InventoryFrozen
            // reference, so a line exposes its bill's warehouse without storing it.
            get { return GetProperty(InventoryFrozenWarehouseIdProperty); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // Stored string; the attribute on its property caps it at 120, and ConfigMeta sets its
            // database column length separately.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion

        #region ERP子库

        /// <summary>
        /// ERP子库
        /// </summary>
        public string ErpWareHouse
        {
            // Three-step view path: StorageLocation, then that location's ErpWarehouse, then that
            // warehouse's Name; read-only.
            get { return GetProperty(ErpWareHouseProperty); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string LotAtt04
        {
            // Read-only view of the Lot's LotAtt04 value through the LotId reference.
            get { return GetProperty(LotAtt04Property); }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Metadata configuration for InventoryFrozenDetail, applied through the EntityConfig base.
    /// </summary>
    class InventoryFrozenDetailConfig : EntityConfig<InventoryFrozenDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to INV_FROZEN_DTL and maps every registered property; the following
            // lines then adjust column lengths of properties mapped here.
            Meta.MapTable("INV_FROZEN_DTL").MapAllProperties();
            // Database column sizes set here: 4000 for Remark, 480 for ItemExtProp and 2000 for
            // ItemExtPropName.
            Meta.Property(InventoryFrozenDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(InventoryFrozenDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(InventoryFrozenDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // Turns on the framework's phantom handling for this entity, as
            // InventoryFrozenSnConfig does for the serial-number entity.
            Meta.EnablePhantoms();
        }

    }
}
