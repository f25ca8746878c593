/*
 * Defines one detail row of an onhand adjustment bill, with a header-level comment. Each row
 * points at a lot/LPN onhand record and carries its area, location, item, lot and quantity fields.
 * It also holds the original storer, state, project and task values beside their new counterparts,
 * plus read-only values reached through Item, Lot and the parent bill. Every property is a static
 * managed property registered through P<OnhandAdjustDetail> and read or written via
 * GetProperty/SetProperty or GetRefId/GetRefEntity, so instances keep no plain fields of their
 * own. The config class maps the entity to INV_ONHAND_ADJUST_DTL, leaves the visibility flag
 * unmapped, overrides two string column lengths and enables phantoms.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using System;
namespace CYVIVO.WMS.INV.Adjust
{
	/// <summary>
	/// 库存属性变更明细。
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("库存属性变更明细")]
    public class OnhandAdjustDetail : BaseBillDetail
    {
		#region 引用关系

		//库存
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<OnhandAdjustDetail>.RegisterRefId(e => e.LotLpnOnhandId);
        /// <summary>
        /// Registered against LotLpnOnhandIdProperty, so the navigation property and the Double id
        /// below describe the same reference rather than two independent values.
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty = P<OnhandAdjustDetail>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);
        public Double LotLpnOnhandId
        {
            // The getter casts the value from GetRefId to Double; every reference id in this class
            // follows the same pattern.
            get { return (Double)GetRefId(LotLpnOnhandIdProperty); }
            set { this.SetRefId(LotLpnOnhandIdProperty, value); }
        }
        public LotLpnOnhand LotLpnOnhand
        {
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set { this.SetRefEntity(LotLpnOnhandProperty, value); }
        }
        //库区
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<OnhandAdjustDetail>.RegisterRefId(e => e.StorageAreaId);
        /// <summary>
        /// The Label attribute for this reference sits on StorageAreaIdProperty, not on this entity
        /// property.
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<OnhandAdjustDetail>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        public Double StorageAreaId
        {
            get { return (Double)GetRefId(StorageAreaIdProperty); }
            set { this.SetRefId(StorageAreaIdProperty, value); }
        }
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { this.SetRefEntity(StorageAreaProperty, value); }
        }
        //库位
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<OnhandAdjustDetail>.RegisterRefId(e => e.StorageLocationId);
        /// <summary>
        /// Location reference, declared in the same id-plus-entity pair form as the area reference
        /// above.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<OnhandAdjustDetail>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public Double StorageLocationId
        {
            get { return (Double)GetRefId(StorageLocationIdProperty); }
            set { this.SetRefId(StorageLocationIdProperty, value); }
        }
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { this.SetRefEntity(StorageLocationProperty, value); }
        }
        //物料
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<OnhandAdjustDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Item reference; the view properties further down (name, specification, unit, extension
        /// flag) are all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OnhandAdjustDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Double ItemId
        {
            get { return (Double)GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        //批次
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<OnhandAdjustDetail>.RegisterRefId(e => e.LotId);
        /// <summary>
        /// Lot reference; LotCode below is read through it, while the LPN is held as a plain string
        /// rather than a reference.
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<OnhandAdjustDetail>.RegisterRef(e => e.Lot, LotIdProperty);
        public Double LotId
        {
            get { return (Double)GetRefId(LotIdProperty); }
            set { this.SetRefId(LotIdProperty, value); }
        }
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }
		#endregion
		#region 普通属性
        //LPN
        [Label("LPN")]
        public static readonly Property<String> LpnProperty =
            P<OnhandAdjustDetail>.Register(e => e.Lpn);
        /// <summary>
        /// Stored as free text, so nothing in this class ties it to a separate LPN entity.
        /// </summary>
        public String Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }
        //现有量
        [Label("现有量")]
        public static readonly Property<decimal> QtyProperty =
            P<OnhandAdjustDetail>.Register(e => e.Qty);
        /// <summary>
        /// Qty, AvailableQty, AllottedQty and FreezingQty are non-nullable decimals, so an unset
        /// value reads as 0 rather than null.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        //可用量
        [Label("可用量")]
        public static readonly Property<decimal> AvailableQtyProperty =
            P<OnhandAdjustDetail>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return this.GetProperty(AvailableQtyProperty); }
            set { this.SetProperty(AvailableQtyProperty, value); }
        }
        //分配量
        [Label("分配量")]
        public static readonly Property<decimal> AllottedQtyProperty =
            P<OnhandAdjustDetail>.Register(e => e.AllottedQty);
        public decimal AllottedQty
        {
            get { return this.GetProperty(AllottedQtyProperty); }
            set { this.SetProperty(AllottedQtyProperty, value); }
        }
        //冻结量
        [Label("冻结量")]
        public static readonly Property<decimal> FreezingQtyProperty =
            P<OnhandAdjustDetail>.Register(e => e.FreezingQty);
        public decimal FreezingQty
        {
            get { return this.GetProperty(FreezingQtyProperty); }
            set { this.SetProperty(FreezingQtyProperty, value); }
        }
        //货主编码
        [Label("原货主编码")]
        public static readonly Property<String> StorerCodeProperty =
            P<OnhandAdjustDetail>.Register(e => e.StorerCode);
        /// <summary>
        /// Label marks this as the original storer code; NewStorerCode holds the value it is to be
        /// changed to.
        /// </summary>
        public String StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { this.SetProperty(StorerCodeProperty, value); }
        }
        //库存状态
        [Label("原库存状态")]
        public static readonly Property<CYVIVO.Inventory.Onhands.OnhandState> OnhandStateProperty =
            P<OnhandAdjustDetail>.Register(e => e.OnhandState);
        /// <summary>
        /// Non-nullable original state, paired with the nullable NewOnhandState further down.
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState OnhandState
        {
            get { return this.GetProperty(OnhandStateProperty); }
            set { this.SetProperty(OnhandStateProperty, value); }
        }
        //项目号
        [Label("原项目号")]
        public static readonly Property<String> ProjectNoProperty =
            P<OnhandAdjustDetail>.Register(e => e.ProjectNo);
        /// <summary>
        /// Original project number, paired with NewProjectNo.
        /// </summary>
        public String ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }
        //任务号
        [Label("原任务号")]
        public static readonly Property<String> TaskNoProperty =
            P<OnhandAdjustDetail>.Register(e => e.TaskNo);
        /// <summary>
        /// Original task number, paired with NewTaskNo.
        /// </summary>
        public String TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }
        //变更数量
        [Label("变更数")]
        public static readonly Property<Decimal?> AdjustQtyProperty =
            P<OnhandAdjustDetail>.Register(e => e.AdjustQty);
        /// <summary>
        /// Nullable, so a row with no quantity entered (null) is distinguishable from one with an
        /// explicit 0.
        /// </summary>
        public Decimal? AdjustQty
        {
            get { return GetProperty(AdjustQtyProperty); }
            set { this.SetProperty(AdjustQtyProperty, value); }
        }
        //新货主编码
        [Label("新货主编码")]
        public static readonly Property<String> NewStorerCodeProperty =
            P<OnhandAdjustDetail>.Register(e => e.NewStorerCode);
        public String NewStorerCode
        {
            get { return GetProperty(NewStorerCodeProperty); }
            set { this.SetProperty(NewStorerCodeProperty, value); }
        }
        //库存状态
        [Label("新库存状态")]
        public static readonly Property<CYVIVO.Inventory.Onhands.OnhandState?> NewOnhandStateProperty =
            P<OnhandAdjustDetail>.Register(e => e.NewOnhandState);
        /// <summary>
        /// Nullable, unlike OnhandState, so a row can hold no new state while the original state is
        /// still set.
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState? NewOnhandState
        {
            get { return this.GetProperty(NewOnhandStateProperty); }
            set { this.SetProperty(NewOnhandStateProperty, value); }
        }
        //项目号
        [Label("新项目号")]
        public static readonly Property<String> NewProjectNoProperty =
            P<OnhandAdjustDetail>.Register(e => e.NewProjectNo);
        public String NewProjectNo
        {
            get { return GetProperty(NewProjectNoProperty); }
            set { this.SetProperty(NewProjectNoProperty, value); }
        }
        //任务号
        [Label("新任务号")]
        public static readonly Property<String> NewTaskNoProperty =
            P<OnhandAdjustDetail>.Register(e => e.NewTaskNo);
        public String NewTaskNo
        {
            get { return GetProperty(NewTaskNoProperty); }
            set { this.SetProperty(NewTaskNoProperty, value); }
        }
        #endregion

        #region 附加关系属性
        /// <summary>
        /// 调整单Id
        /// </summary>
        public static readonly IRefIdProperty OnhandAdjustIdProperty =
            P<OnhandAdjustDetail>.RegisterRefId(e => e.OnhandAdjustId, ReferenceType.ParentEntity);
        /// <summary>
        /// The id property is registered with ReferenceType.ParentEntity, which, together with the
        /// ChildEntity attribute on the class, marks OnhandAdjust as the bill that owns this row.
        /// </summary>
        public static readonly RefEntityProperty<OnhandAdjust> OnhandAdjustProperty =
            P<OnhandAdjustDetail>.RegisterRef(e => e.OnhandAdjust, OnhandAdjustIdProperty);
        /// <summary>
        /// Double id of the owning bill, cast the same way as the other reference ids in this
        /// class.
        /// </summary>
        public double OnhandAdjustId
        {
            get { return (double)this.GetRefId(OnhandAdjustIdProperty); }
            set { this.SetRefId(OnhandAdjustIdProperty, value); }
        }
        public OnhandAdjust OnhandAdjust
        {
            get { return this.GetRefEntity(OnhandAdjustProperty); }
            set { this.SetRefEntity(OnhandAdjustProperty, value); }
        }

        //能否变更库存属性
        public static readonly Property<bool> IsAdjustVisibleProperty =
            P<OnhandAdjustDetail>.Register(e => e.IsAdjustVisible);
        /// <summary>
        /// The config below calls DontMapColumn on this property, so the flag is never written to
        /// or loaded from the table and only holds what code sets on the instance.
        /// </summary>
        public bool IsAdjustVisible
        {
            get { return this.GetProperty(IsAdjustVisibleProperty); }
            set { this.SetProperty(IsAdjustVisibleProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<String> ItemExtPropProperty =
            P<OnhandAdjustDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Attribute caps the value at 120 characters while the config sets the column length to
        /// 480.
        /// </summary>
        public String ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<String> ItemExtPropNameProperty =
            P<OnhandAdjustDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Attribute caps the value at 500 characters while the config sets the column length to
        /// 2000.
        /// </summary>
        public String ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// RegisterView derives the value from Item.Name; only a getter is declared, so the value
        /// cannot be set through this entity.
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        [Label("规格型号")]
        public static readonly Property<String> ItemSpecificationModelProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Read-only view of the item's SpecificationModel.
        /// </summary>
        public String ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        [Label("单位")]
        public static readonly Property<String> ItemUnitNameProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Follows two references, Item then Unit, to reach the unit name.
        /// </summary>
        public String ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }
        [Label("启用物料扩展属性")]
        public static readonly Property<bool> EnableExtProProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// Read-only mirror of Item.EnableExtendProperty, shown beside ItemExtProp and
        /// ItemExtPropName.
        /// </summary>
        public bool EnableExtPro
        {
            get { return GetProperty(EnableExtProProperty); }
        }
        //批次编码
        [Label("批次")]
        public static readonly Property<String> LotCodeProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        /// <summary>
        /// Read-only view of the lot's Code, reached through the Lot reference.
        /// </summary>
        public String LotCode
        {
            get { return GetProperty(LotCodeProperty); }
        }
        //库存调整单据状态
        public static readonly Property<OnhandAdjustState> OnhandAdjustStateProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.OnhandAdjustState, p => p.OnhandAdjust.State);
        /// <summary>
        /// Reads State from the parent OnhandAdjust, so every detail of one bill reports the same
        /// value.
        /// </summary>
        public OnhandAdjustState OnhandAdjustState
        {
            get { return this.GetProperty(OnhandAdjustStateProperty); }
        }
        //库存调整单据类型
        public static readonly Property<CYVIVO.Core.Enums.OrderType> OnhandAdjustOrderTypeProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.OnhandAdjustOrderType, p => p.OnhandAdjust.OrderType);
        /// <summary>
        /// Reads OrderType from the parent bill.
        /// </summary>
        public CYVIVO.Core.Enums.OrderType OnhandAdjustOrderType
        {
            get { return this.GetProperty(OnhandAdjustOrderTypeProperty); }
        }
        //仓库
        public static readonly Property<double> OnhandAdjustWarehouseIdProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.OnhandAdjustWarehouseId, p => p.OnhandAdjust.WarehouseId);
        /// <summary>
        /// Reads WarehouseId from the parent bill; the row itself has no warehouse reference, only
        /// area and location.
        /// </summary>
        public double OnhandAdjustWarehouseId
        {
            get { return this.GetProperty(OnhandAdjustWarehouseIdProperty); }
        }
        //单据号
        [Label("单据号")]
        public static readonly Property<String> OnhandAdjustNoProperty =
            P<OnhandAdjustDetail>.RegisterView(e => e.OnhandAdjustNo, p => p.OnhandAdjust.No);
        /// <summary>
        /// Reads the bill number No from the parent OnhandAdjust.
        /// </summary>
        public String OnhandAdjustNo
        {
            get { return GetProperty(OnhandAdjustNoProperty); }
        }

        #endregion
    }
    /// <summary>
    /// Persistence mapping for OnhandAdjustDetail, read by the framework through the EntityConfig
    /// base.
    /// </summary>
    class OnhandAdjustDetailConfig:EntityConfig<OnhandAdjustDetail>
    {
        /// <summary>
        /// The order matters: all properties are mapped first, and the later calls then adjust
        /// individual properties that the blanket mapping already included.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_ONHAND_ADJUST_DTL")
                .MapAllProperties();
            // Removes the in-memory flag from the column set that MapAllProperties created.
            Meta.Property(OnhandAdjustDetail.IsAdjustVisibleProperty).DontMapColumn();
            // The column length here (480) is set separately from the MaxLength(120) attribute on
            // the property.
            Meta.Property(OnhandAdjustDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            // The column length here (2000) is set separately from the MaxLength(500) attribute on
            // the property.
            Meta.Property(OnhandAdjustDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // Turns on the framework's phantom support for this entity's table.
            Meta.EnablePhantoms();
        }
    }
}
