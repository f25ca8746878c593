/*
 * Holds one line of a cost-center material request as a serializable child data entity whose
 * fields are all framework-managed properties. Each field pairs a static registration made through
 * P<CostCenterApplyDtl> with an instance accessor that goes through GetProperty/SetProperty or the
 * reference-id and reference-entity helpers. References come as id/entity pairs, where each entity
 * registration names the id property it belongs to. View registrations have only getters and take
 * their values along a path through another reference: the parent CostCenterApply for the
 * warehouse, Item for names and models, AppointLot for dates. Quantities, dates and rule
 * references are stored side by side, and no member here derives one field from another.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources;
using CYVIVO.Packages;
using CYVIVO.Items;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.CostCenterApplys
{
    /// <summary>
    /// 成本中心领料明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    public class CostCenterApplyDtl: DataEntity
    {
        #region ManagedProperties

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        [Required]
        public static readonly Property<int> LineNoProperty = P<CostCenterApplyDtl>.Register(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public int LineNo
        {
            // Stored directly on the line and registered Required; nothing in this class assigns
            // or renumbers it, so whoever builds the line must supply the value.
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// 领料仓库ID
        /// </summary>
        [Label("领料仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<CostCenterApplyDtl>.RegisterView(e => e.WarehouseId, p => p.CostCenterApply.WarehouseId);
        /// <summary>
        /// 领料仓库ID
        /// </summary>
        public double WarehouseId
        {
            // There is no setter, because the registration is a view whose path runs through
            // CostCenterApply.WarehouseId. The warehouse therefore belongs to the parent request
            // and not to the line, and the value depends on CostCenterApplyId pointing at that
            // parent.
            get { return this.GetProperty(WarehouseIdProperty); }
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        [Required]
        public static readonly Property<Enums.CostCenterOrderState> OrderStateProperty = P<CostCenterApplyDtl>.Register(e => e.OrderState);
        /// <summary>
        /// 订单状态
        /// </summary>
        public Enums.CostCenterOrderState OrderState
        {
            // Each line keeps its own Enums.CostCenterOrderState value, registered Required;
            // nothing in this class moves it from one state to another.
            get { return this.GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }
        /// <summary>
        /// SAP凭证
        /// </summary>
        [Label("SAP凭证")]
        public static readonly Property<string> SapVoucherProperty = P<CostCenterApplyDtl>.Register(e => e.SapVoucher);
        /// <summary>
        /// SAP凭证
        /// </summary>
        public string SapVoucher
        {
            // A plain string with no Required mark, so a line can exist before any voucher value
            // is assigned.
            get { return this.GetProperty(SapVoucherProperty); }
            set { this.SetProperty(SapVoucherProperty, value); }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料")]
        [Required]
        public static readonly IRefIdProperty ItemIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.ItemId, ReferenceType.Restrict);
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // The ref id from GetRefId is cast to double. This reference is Required and
            // registered with ReferenceType.Restrict, while most other references in the class use
            // Cascade.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly RefEntityProperty<Item> ItemProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // The entity property was registered with ItemIdProperty, so this accessor and ItemId
            // address one reference. The ItemName and ItemSpecificationModel views read through
            // it.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CostCenterApplyDtl>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Read-only view along Item.Name. To show a different name, change ItemId or Item;
            // this property itself cannot be assigned.
            get { return this.GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<CostCenterApplyDtl>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            // Read-only view along Item.SpecificationModel, which follows the same Item reference
            // as ItemName.
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }
        /// <summary>
        /// 物料扩展属性ID
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly IRefIdProperty ItemPropertyValueIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.ItemPropertyValueId, ReferenceType.Cascade);
        /// <summary>
        /// 物料扩展属性ID
        /// </summary>
        public double ItemPropertyValueId
        {
            // A non-nullable double id without a Required mark, read through GetRefId and cast,
            // like ItemId.
            get { return (double)this.GetRefId(ItemPropertyValueIdProperty); }
            set { this.SetRefId(ItemPropertyValueIdProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public static readonly RefEntityProperty<Items.ItemPropertyValue> ItemPropertyValueProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.ItemPropertyValue, ItemPropertyValueIdProperty);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public Items.ItemPropertyValue ItemPropertyValue
        {
            // Registered with ItemPropertyValueIdProperty, so it is the entity side of that id;
            // ItemPropertyValueName takes its text from here.
            get { return this.GetRefEntity(ItemPropertyValueProperty); }
            set { this.SetRefEntity(ItemPropertyValueProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemPropertyValueNameProperty = P<CostCenterApplyDtl>.RegisterView(e => e.ItemPropertyValueName, p => p.ItemPropertyValue.Name);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemPropertyValueName
        {
            // Read-only view along ItemPropertyValue.Name; it has no storage of its own on the
            // line.
            get { return this.GetProperty(ItemPropertyValueNameProperty); }
        }
        /// <summary>
        /// 包装规则ID
        /// </summary>
        [Label("包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Cascade);
        /// <summary>
        /// 包装规则ID
        /// </summary>
        public double ItemPackageRuleId
        {
            // The registration calls this property a ref id, yet it is read through the nullable
            // accessor and cast to double. An unset package rule comes back as null and is read
            // as the default double value.
            get { return (double)(this.GetRefNullableId(ItemPackageRuleIdProperty) ?? default(double)); }
            // The value handed to SetRefNullableId is always a plain double, so this setter never
            // passes null. Together with the getter, an unset rule and a rule id equal to the
            // default double read back alike.
            set { this.SetRefNullableId(ItemPackageRuleIdProperty, value); }
        }
        /// <summary>
        /// 包装规则
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);
        /// <summary>
        /// 包装规则
        /// </summary>
        public ItemPackageRule ItemPackageRule
        {
            // The entity side of ItemPackageRuleIdProperty, paired with the id accessor above.
            get { return this.GetRefEntity(ItemPackageRuleProperty); }
            set { this.SetRefEntity(ItemPackageRuleProperty, value); }
        }
        /// <summary>
        /// 包装单位ID
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty PackingUnitIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.PackingUnitId, ReferenceType.Cascade);
        /// <summary>
        /// 包装单位ID
        /// </summary>
        public double PackingUnitId
        {
            // A non-nullable id read through GetRefId and cast, in the same pattern as ItemId.
            get { return (double)this.GetRefId(PackingUnitIdProperty); }
            set { this.SetRefId(PackingUnitIdProperty, value); }
        }
        /// <summary>
        /// 包装单位
        /// </summary>
        public static readonly RefEntityProperty<PackingUnit> PackingUnitProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.PackingUnit, PackingUnitIdProperty);
        /// <summary>
        /// 包装单位
        /// </summary>
        public PackingUnit PackingUnit
        {
            // Registered with PackingUnitIdProperty, so it resolves the unit named by
            // PackingUnitId.
            get { return this.GetRefEntity(PackingUnitProperty); }
            set { this.SetRefEntity(PackingUnitProperty, value); }
        }
        /// <summary>
        /// 订货数
        /// </summary>
        [Label("订货数")]
        [Required]
        public static readonly Property<decimal> ExpectQtyProperty = P<CostCenterApplyDtl>.Register(e => e.ExpectQty);
        /// <summary>
        /// 订货数
        /// </summary>
        public decimal ExpectQty
        {
            // A Required decimal stored on the line. It sits next to ApplyQty, DeliveryQty,
            // AllottedQty and PickedQty, and none of these is computed from another here.
            get { return this.GetProperty(ExpectQtyProperty); }
            set { this.SetProperty(ExpectQtyProperty, value); }
        }
        /// <summary>
        /// 实时库存
        /// </summary>
        [Label("实时库存")]
        public static readonly Property<decimal?> RealTimeStockQtyProperty = P<CostCenterApplyDtl>.Register(e => e.RealTimeStockQty);
        /// <summary>
        /// 实时库存
        /// </summary>
        public decimal? RealTimeStockQty
        {
            // The only nullable quantity on the line. A null here means no figure was stored,
            // while 0 records an actual empty stock, so callers must test HasValue before doing
            // arithmetic.
            get { return this.GetProperty(RealTimeStockQtyProperty); }
            set { this.SetProperty(RealTimeStockQtyProperty, value); }
        }
        /// <summary>
        /// 发货数
        /// </summary>
        [Label("发货数")]
        public static readonly Property<decimal> DeliveryQtyProperty = P<CostCenterApplyDtl>.Register(e => e.DeliveryQty);
        /// <summary>
        /// 发货数
        /// </summary>
        public decimal DeliveryQty
        {
            // A non-nullable decimal without a Required mark; it is never null, and nothing in
            // this class updates it from PickedQty or any other field.
            get { return this.GetProperty(DeliveryQtyProperty); }
            set { this.SetProperty(DeliveryQtyProperty, value); }
        }
        /// <summary>
        /// 成本中心ID
        /// </summary>
        [Label("成本中心")]
        [Required]
        public static readonly IRefIdProperty CostCenterIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.CostCenterId, ReferenceType.Cascade);
        /// <summary>
        /// 成本中心ID
        /// </summary>
        public double CostCenterId
        {
            // The cost center is Required per line and stored on the line, not taken from the
            // parent request, so different lines can carry different cost centers.
            get { return (double)this.GetRefId(CostCenterIdProperty); }
            set { this.SetRefId(CostCenterIdProperty, value); }
        }
        /// <summary>
        /// 成本中心
        /// </summary>
        public static readonly RefEntityProperty<ZENNOTIA.BaseData.CostCenters.CostCenter> CostCenterProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        /// <summary>
        /// 成本中心
        /// </summary>
        public ZENNOTIA.BaseData.CostCenters.CostCenter CostCenter
        {
            // This entity type comes from another namespace; it is registered with
            // CostCenterIdProperty and paired with that id.
            get { return this.GetRefEntity(CostCenterProperty); }
            set { this.SetRefEntity(CostCenterProperty, value); }
        }
        /// <summary>
        /// 指定库区ID
        /// </summary>
        [Label("指定库区")]
        public static readonly IRefIdProperty AppointStorageAreaIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.AppointStorageAreaId, ReferenceType.Cascade);
        /// <summary>
        /// 指定库区ID
        /// </summary>
        public double AppointStorageAreaId
        {
            // The storage area id is non-nullable, but the storage location id below is nullable,
            // so the two accessors treat an absent value differently.
            get { return (double)this.GetRefId(AppointStorageAreaIdProperty); }
            set { this.SetRefId(AppointStorageAreaIdProperty, value); }
        }
        /// <summary>
        /// 指定库区
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> AppointStorageAreaProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.AppointStorageArea, AppointStorageAreaIdProperty);
        /// <summary>
        /// 指定库区
        /// </summary>
        public StorageArea AppointStorageArea
        {
            get { return this.GetRefEntity(AppointStorageAreaProperty); }
            set { this.SetRefEntity(AppointStorageAreaProperty, value); }
        }
        /// <summary>
        /// 指定库位ID
        /// </summary>
        [Label("指定库位")]
        public static readonly IRefIdProperty AppointStorageLocationIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.AppointStorageLocationId, ReferenceType.Cascade);
        /// <summary>
        /// 指定库位ID
        /// </summary>
        public double? AppointStorageLocationId
        {
            // GetRefNullableId is cast to double?, so a line with no location set returns null
            // rather than a number.
            get { return (double?)this.GetRefNullableId(AppointStorageLocationIdProperty); }
            set { this.SetRefNullableId(AppointStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 指定库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> AppointStorageLocationProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.AppointStorageLocation, AppointStorageLocationIdProperty);
        /// <summary>
        /// 指定库位
        /// </summary>
        public StorageLocation AppointStorageLocation
        {
            // The entity side of the nullable location id; with no location id set, there is no
            // location for it to refer to.
            get { return this.GetRefEntity(AppointStorageLocationProperty); }
            set { this.SetRefEntity(AppointStorageLocationProperty, value); }
        }
        /// <summary>
        /// 指定批次ID
        /// </summary>
        [Label("指定批次")]
        public static readonly IRefIdProperty AppointLotIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.AppointLotId, ReferenceType.Cascade);
        /// <summary>
        /// 指定批次ID
        /// </summary>
        public double AppointLotId
        {
            // This lot reference drives the ProductionDate and InvalidDate views, so changing it
            // changes both dates reported for the line.
            get { return (double)this.GetRefId(AppointLotIdProperty); }
            set { this.SetRefId(AppointLotIdProperty, value); }
        }
        /// <summary>
        /// 指定批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> AppointLotProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.AppointLot, AppointLotIdProperty);
        /// <summary>
        /// 指定批次
        /// </summary>
        public Lot AppointLot
        {
            // Registered with AppointLotIdProperty and typed Lot, like ProduceLot, but it is a
            // separate reference with its own id.
            get { return this.GetRefEntity(AppointLotProperty); }
            set { this.SetRefEntity(AppointLotProperty, value); }
        }
        /// <summary>
        /// 指定Lpn
        /// </summary>
        [Label("指定Lpn")]
        public static readonly Property<string> AppointLpnProperty = P<CostCenterApplyDtl>.Register(e => e.AppointLpn);
        /// <summary>
        /// 指定Lpn
        /// </summary>
        public string AppointLpn
        {
            // An LPN is held as free text, not as a reference, so no referenced entity exists to
            // check it against.
            get { return this.GetProperty(AppointLpnProperty); }
            set { this.SetProperty(AppointLpnProperty, value); }
        }
        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime> ProductionDateProperty = P<CostCenterApplyDtl>.RegisterView(e => e.ProductionDate, p => p.AppointLot.LotAtt01);
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime ProductionDate
        {
            // Read-only view along AppointLot.LotAtt01, taken from the appointed lot and not from
            // ProduceLot, and typed as a non-nullable DateTime.
            get { return this.GetProperty(ProductionDateProperty); }
        }
        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime> InvalidDateProperty = P<CostCenterApplyDtl>.RegisterView(e => e.InvalidDate, p => p.AppointLot.LotAtt02);
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime InvalidDate
        {
            // Read-only view along AppointLot.LotAtt02, the same lot that ProductionDate reads.
            get { return this.GetProperty(InvalidDateProperty); }
        }
        /// <summary>
        /// 指定项目号
        /// </summary>
        [Label("指定项目号")]
        public static readonly Property<string> AppointProjectNoProperty = P<CostCenterApplyDtl>.Register(e => e.AppointProjectNo);
        /// <summary>
        /// 指定项目号
        /// </summary>
        public string AppointProjectNo
        {
            // A plain string kept on the line with no reference or Required mark.
            get { return this.GetProperty(AppointProjectNoProperty); }
            set { this.SetProperty(AppointProjectNoProperty, value); }
        }
        /// <summary>
        /// 指定任务号
        /// </summary>
        [Label("指定任务号")]
        public static readonly Property<string> AppointTaskNoProperty = P<CostCenterApplyDtl>.Register(e => e.AppointTaskNo);
        /// <summary>
        /// 指定任务号
        /// </summary>
        public string AppointTaskNo
        {
            // A plain string, stored in the same way as AppointProjectNo.
            get { return this.GetProperty(AppointTaskNoProperty); }
            set { this.SetProperty(AppointTaskNoProperty, value); }
        }
        /// <summary>
        ///周转规则ID
        /// </summary>
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.TurnOverRuleId, ReferenceType.Restrict);
        /// <summary>
        ///周转规则ID
        /// </summary>
        public double TurnOverRuleId
        {
            // No Label attribute, unlike most registrations here, and registered with
            // ReferenceType.Restrict, like ItemId and CostCenterApplyId.
            get { return (double)this.GetRefId(TurnOverRuleIdProperty); }
            set { this.SetRefId(TurnOverRuleIdProperty, value); }
        }
        /// <summary>
        ///周转规则
        /// </summary>
        public static readonly RefEntityProperty<Inventory.Strategy.TurnOverRule> TurnOverRuleProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
        /// <summary>
        ///周转规则
        /// </summary>
        public Inventory.Strategy.TurnOverRule TurnOverRule
        {
            // The entity side of TurnOverRuleIdProperty, typed from Inventory.Strategy.
            get { return this.GetRefEntity(TurnOverRuleProperty); }
            set { this.SetRefEntity(TurnOverRuleProperty, value); }
        }
        /// <summary>
        ///分配规则名称
        /// </summary>
        [Label("分配规则名称")]
        public static readonly IRefIdProperty AssignRuleIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.AssignRuleId, ReferenceType.Cascade);
        /// <summary>
        ///分配规则ID
        /// </summary>
        public double? AssignRuleId
        {
            // A nullable id, so a line can have no assign rule; the cast of GetRefNullableId keeps
            // null as null.
            get { return (double?)this.GetRefNullableId(AssignRuleIdProperty); }
            set { this.SetRefNullableId(AssignRuleIdProperty, value); }
        }
        /// <summary>
        ///分配规则名称
        /// </summary>
        public static readonly RefEntityProperty<Inventory.Strategy.AssignRule> AssignRuleProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
        /// <summary>
        ///分配规则
        /// </summary>
        public Inventory.Strategy.AssignRule AssignRule
        {
            // Registered with AssignRuleIdProperty; with no rule id set, this reference is empty.
            get { return this.GetRefEntity(AssignRuleProperty); }
            set { this.SetRefEntity(AssignRuleProperty, value); }
        }
        /// <summary>
        /// 分配数量
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<CostCenterApplyDtl>.Register(e => e.AllottedQty);
        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AllottedQty
        {
            // A decimal quantity stored as given; nothing in this class limits it against
            // ExpectQty or ApplyQty.
            get { return this.GetProperty(AllottedQtyProperty); }
            set { this.SetProperty(AllottedQtyProperty, value); }
        }
        /// <summary>
        /// 拣货数量
        /// </summary>
        [Label("拣货数量")]
        public static readonly Property<decimal> PickedQtyProperty = P<CostCenterApplyDtl>.Register(e => e.PickedQty);
        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickedQty
        {
            // A stored decimal quantity, assigned independently of AllottedQty and DeliveryQty
            // here.
            get { return this.GetProperty(PickedQtyProperty); }
            set { this.SetProperty(PickedQtyProperty, value); }
        }
        /// <summary>
        /// 发货人ID
        /// </summary>
        [Label("发货人")]
        public static readonly IRefIdProperty ShipmenterIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.ShipmenterId, ReferenceType.Cascade);
        /// <summary>
        /// 发货人ID
        /// </summary>
        public double? ShipmenterId
        {
            // A nullable id, so a line that has not been shipped can carry no shipper.
            get { return (double?)this.GetRefNullableId(ShipmenterIdProperty); }
            set { this.SetRefNullableId(ShipmenterIdProperty, value); }
        }
        /// <summary>
        /// 发货人
        /// </summary>
        public static readonly RefEntityProperty<Employee> ShipmenterProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.Shipmenter, ShipmenterIdProperty);
        /// <summary>
        /// 发货人
        /// </summary>
        public Employee Shipmenter
        {
            // Typed Employee and registered with ShipmenterIdProperty, so it resolves the shipper
            // named by that id.
            get { return this.GetRefEntity(ShipmenterProperty); }
            set { this.SetRefEntity(ShipmenterProperty, value); }
        }
        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<CostCenterApplyDtl>.Register(e => e.DeliveryDate);
        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime? DeliveryDate
        {
            // A nullable DateTime, so an unset delivery time reads as null rather than as a
            // default date.
            get { return this.GetProperty(DeliveryDateProperty); }
            set { this.SetProperty(DeliveryDateProperty, value); }
        }
        /// <summary>
        /// 成本中心领料ID
        /// </summary>
        [Label("成本中心领料")]
        public static readonly IRefIdProperty CostCenterApplyIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.CostCenterApplyId, ReferenceType.Restrict);
        /// <summary>
        /// 成本中心领料ID
        /// </summary>
        public double CostCenterApplyId
        {
            // The line's link to its parent request, registered with Restrict. The WarehouseId
            // view depends on it.
            get { return (double)this.GetRefId(CostCenterApplyIdProperty); }
            set { this.SetRefId(CostCenterApplyIdProperty, value); }
        }
        /// <summary>
        /// 成本中心领料
        /// </summary>
        public static readonly RefEntityProperty<CostCenterApply> CostCenterApplyProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.CostCenterApply, CostCenterApplyIdProperty);
        /// <summary>
        /// 成本中心领料
        /// </summary>
        public CostCenterApply CostCenterApply
        {
            // The parent entity whose WarehouseId the line reports through its view property.
            get { return this.GetRefEntity(CostCenterApplyProperty); }
            set { this.SetRefEntity(CostCenterApplyProperty, value); }
        }
        /// <summary>
        /// 申请量
        /// </summary>
        [Label("申请量")]
        [Required]
        public static readonly Property<decimal> ApplyQtyProperty = P<CostCenterApplyDtl>.Register(e => e.ApplyQty);
        /// <summary>
        /// 申请量
        /// </summary>
        public decimal ApplyQty
        {
            // A Required decimal kept apart from ExpectQty, so the requested and ordered amounts
            // can differ on the same line.
            get { return this.GetProperty(ApplyQtyProperty); }
            set { this.SetProperty(ApplyQtyProperty, value); }
        }
        /// <summary>
        /// 库存余量
        /// </summary>
        [Label("库存结余")]
        public static readonly Property<decimal> DisplaySurplusQtyProperty = P<CostCenterApplyDtl>.Register(e => e.DisplaySurplusQty);
        /// <summary>
        /// 库存余量
        /// </summary>
        public decimal DisplaySurplusQty
        {
            // A stored value, not computed in this class, whose Label text differs from its
            // summary comment; whoever sets it decides what it holds.
            get { return this.GetProperty(DisplaySurplusQtyProperty); }
            set { this.SetProperty(DisplaySurplusQtyProperty, value); }
        }


        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly IRefIdProperty ProduceLotIdProperty = P<CostCenterApplyDtl>.RegisterRefId(e => e.ProduceLotId, ReferenceType.Cascade);
        /// <summary>
        /// 生产批次ID
        /// </summary>
        public double ProduceLotId
        {
            // A second Lot reference, independent of AppointLotId; the date views do not read
            // through it.
            get { return (double)this.GetRefId(ProduceLotIdProperty); }
            set { this.SetRefId(ProduceLotIdProperty, value); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> ProduceLotProperty = P<CostCenterApplyDtl>.RegisterRef(e => e.ProduceLot, ProduceLotIdProperty);
        /// <summary>
        /// 生产批次
        /// </summary>
        public Lot ProduceLot
        {
            // Registered with ProduceLotIdProperty; it and AppointLot can point at different Lot
            // records.
            get { return this.GetRefEntity(ProduceLotProperty); }
            set { this.SetRefEntity(ProduceLotProperty, value); }
        }
        #endregion ManagedProperties

        #region Constants
        /// <summary>
        /// Being const, this value is compiled into every assembly that reads it, so changing it
        /// requires those callers to be rebuilt.
        /// </summary>
        public const string strUnit = "UNIT_TYPE";
        #endregion
    }
}
