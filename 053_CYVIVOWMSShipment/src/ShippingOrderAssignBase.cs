/*
 * Defines a serializable root entity that holds the data of one allotment line on top of what
 * BaseAssign already carries: quantities, dates, flags, LPN and location references, picker and
 * shipper, and keys for exchange with an ERP. Each value is declared as a static managed property
 * registered through P<ShippingOrderAssignBase>. The instance property beside it only forwards to
 * GetProperty or SetProperty, so no field of this class holds data. References come in pairs: an
 * id property from RegisterRefId and an entity property from RegisterRef bound to that id. The
 * closing region adds read-only view properties whose values are taken along a path through those
 * references.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// Marks the class as serializable and as a root entity, and names AssignerId as the member
    /// used to display an instance; the Label attribute supplies its display name.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("AssignerId")]
    [Label("发货单分配信息")]
    public class ShippingOrderAssignBase : BaseAssign
    {
        /// <summary>
        /// Takes no arguments and sets nothing, so a new instance starts with whatever defaults the
        /// registered properties give it.
        /// </summary>
        public ShippingOrderAssignBase() { }

        /// <summary>
        /// 分配明细行号
        /// </summary>
        [Label("分配行号")]
        [MaxLength(80)]
        public static readonly Property<string> AssignIdProperty = P<ShippingOrderAssignBase>.Register(
            e => e.AssignId);

        /// <summary>
        /// Line identifier for this allotment, limited to 80 characters by MaxLength; like every
        /// value here it lives in the managed store under its property object, AssignIdProperty,
        /// not in a field.
        /// </summary>
        public string AssignId
        {
            get { return GetProperty(AssignIdProperty); }
            set { SetProperty(AssignIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 目标LPN
        /// </summary>
        [Label("目标LPN")]
        [MaxLength(80)]
        public static readonly Property<string> TargetLpnProperty = P<ShippingOrderAssignBase>.Register(
            e => e.TargetLpn);

        /// <summary>
        /// Target LPN as free text of up to 80 characters; the class does not check it against
        /// PickingLpn or any other value.
        /// </summary>
        public string TargetLpn
        {
            get { return GetProperty(TargetLpnProperty); }
            set { SetProperty(TargetLpnProperty, value); }
        }

        /// <summary>
        /// 获取或设置 分配时间
        /// </summary>
        [Label("分配时间")]

        public static readonly Property<DateTime?> AssignDateProperty = P<ShippingOrderAssignBase>.Register(
            e => e.AssignDate);

        /// <summary>
        /// Nullable, so null and an actual time are different states; nothing in this class fills
        /// it in automatically.
        /// </summary>
        public DateTime? AssignDate
        {
            get { return GetProperty(AssignDateProperty); }
            set { SetProperty(AssignDateProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货时间
        /// </summary>
        [Label("拣货时间")]

        public static readonly Property<DateTime?> PackingDateProperty = P<ShippingOrderAssignBase>.Register(
            e => e.PickingDate);

        /// <summary>
        /// Both accessors go through PackingDateProperty, the property registered for PickingDate,
        /// so reads and writes share one managed slot; code that addresses this value by its
        /// property object must use PackingDateProperty.
        /// </summary>
        public DateTime? PickingDate
        {
            get { return GetProperty(PackingDateProperty); }
            set { SetProperty(PackingDateProperty, value); }
        }


        /// <summary>
        /// 获取或设置 发货时间
        /// </summary>
        [Label("发货时间")]

        public static readonly Property<DateTime?> ShippingDateProperty = P<ShippingOrderAssignBase>.Register(
            e => e.ShippingDate);

        /// <summary>
        /// Nullable like AssignDate and PickingDate; this class does not enforce any ordering
        /// between the three dates.
        /// </summary>
        public DateTime? ShippingDate
        {
            get { return GetProperty(ShippingDateProperty); }
            set { SetProperty(ShippingDateProperty, value); }
        }

        /// <summary>
        /// 获取或设置 是否手工分配
        /// </summary>
        [Label("是否手工分配")]

        public static readonly Property<bool> IsManualProperty = P<ShippingOrderAssignBase>.Register(e => e.IsManual);

        /// <summary>
        /// Plain bool, so unlike the date and quantity values it has no null state; the explicit
        /// &lt;bool&gt; type argument on the accessors does the same job as the inferred calls used
        /// elsewhere.
        /// </summary>
        public bool IsManual
        {
            get { return GetProperty<bool>(IsManualProperty); }
            set { SetProperty<bool>(IsManualProperty, value); }
        }
        /// <summary>
        /// 获取或设置 是否分配确认
        /// </summary>
        [Label("是否分配确认")]

        public static readonly Property<bool> IsConfirmProperty = P<ShippingOrderAssignBase>.Register(e => e.IsConfirm);

        /// <summary>
        /// Independent flag; setting it does not change IsManual, IsPicking or any other value in
        /// this class.
        /// </summary>
        public bool IsConfirm
        {
            get { return GetProperty<bool>(IsConfirmProperty); }
            set { SetProperty<bool>(IsConfirmProperty, value); }
        }


        /// <summary>
        /// 获取或设置 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<ShippingOrderAssignBase>.Register(
            e => e.Remark);

        /// <summary>
        /// Allows up to 2000 characters, far more than the 80 allowed for the LPN and line-id
        /// strings.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }



        /// <summary>
        /// 获取或设置 拣货LPN
        /// </summary>
        [Label("拣货LPN")]
        [MaxLength(80)]
        public static readonly Property<string> PickingLpnProperty = P<ShippingOrderAssignBase>.Register(
            e => e.PickingLpn);

        /// <summary>
        /// Picking LPN, held as text up to 80 characters alongside TargetLpn; the two are stored
        /// separately and can differ.
        /// </summary>
        public string PickingLpn
        {
            get { return GetProperty(PickingLpnProperty); }
            set { SetProperty(PickingLpnProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货数量
        /// </summary>
        [Label("拣货数量")]

        public static readonly Property<decimal?> PickingQtyProperty = P<ShippingOrderAssignBase>.Register(
            e => e.PickingQty);

        /// <summary>
        /// Nullable decimal, so null and 0 are distinct values; code that totals quantities must
        /// choose how to treat null, for example PickingQty ?? 0.
        /// </summary>
        public decimal? PickingQty
        {
            get { return GetProperty(PickingQtyProperty); }
            set { SetProperty(PickingQtyProperty, value); }
        }

        /// <summary>
        /// 获取或设置 分配数(采)
        /// </summary>
        [Label("分配数(采)")]

        public static readonly Property<decimal?> PurchaseAssignQtyProperty = P<ShippingOrderAssignBase>.Register(
            e => e.PurchaseAssignQty);

        /// <summary>
        /// Another nullable quantity, stored separately from PickingQty and ShippingQty; no
        /// arithmetic ties them together in this class.
        /// </summary>
        public decimal? PurchaseAssignQty
        {
            get { return GetProperty(PurchaseAssignQtyProperty); }
            set { SetProperty(PurchaseAssignQtyProperty, value); }
        }

        /// <summary>
        /// 获取或设置 是否拣货
        /// </summary>
        [Label("是否拣货")]

        public static readonly Property<bool> IsPickingProperty = P<ShippingOrderAssignBase>.Register(e => e.IsPicking);

        /// <summary>
        /// Flag kept apart from PickingQty and PickingDate; setting one does not update the others.
        /// </summary>
        public bool IsPicking
        {
            get { return GetProperty<bool>(IsPickingProperty); }
            set { SetProperty<bool>(IsPickingProperty, value); }
        }

        /// <summary>
        /// 获取或设置 分配人ID
        /// </summary>
        [Label("分配人")]

        public static readonly IRefIdProperty AssignerIdProperty = P<ShippingOrderAssignBase>.RegisterRefId(e => e.AssignerId, ReferenceType.Normal);

        /// <summary>
        /// Id half of the Assigner reference, registered with ReferenceType.Normal; the stored
        /// nullable id is cast to double? on read, so null means no assigner is linked.
        /// </summary>
        public double? AssignerId
        {
            get { return (double?)GetRefNullableId(AssignerIdProperty); }
            set { SetRefNullableId(AssignerIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 分配人信息
        /// </summary>
        public static readonly RefEntityProperty<Employee> AssignerProperty = P<ShippingOrderAssignBase>.RegisterRef(
            e => e.Assigner, AssignerIdProperty);

        /// <summary>
        /// Entity half of the same reference, registered against AssignerIdProperty, so Assigner
        /// and AssignerId describe one link and are read and written through the base's reference
        /// helpers.
        /// </summary>
        public Employee Assigner
        {
            get { return GetRefEntity(AssignerProperty); }
            set { SetRefEntity(AssignerProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货库位ID
        /// </summary>
        [Label("拣货库位")]

        public static readonly IRefIdProperty PickingStorageLocationIdProperty = P<ShippingOrderAssignBase>.RegisterRefId(e => e.PickingStorageLocationId, ReferenceType.Normal);

        /// <summary>
        /// Id of the picking location; the views PickingLocCode, PickLocCode and PickingAreaId all
        /// read through the reference built on it.
        /// </summary>
        public double? PickingStorageLocationId
        {
            get { return (double?)GetRefNullableId(PickingStorageLocationIdProperty); }
            set { SetRefNullableId(PickingStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货库位信息
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> PickingStorageLocationProperty = P<ShippingOrderAssignBase>.RegisterRef(
            e => e.PickingStorageLocation, PickingStorageLocationIdProperty);

        /// <summary>
        /// Entity side of the picking-location reference, bound to PickingStorageLocationIdProperty
        /// in its registration.
        /// </summary>
        public StorageLocation PickingStorageLocation
        {
            get { return GetRefEntity(PickingStorageLocationProperty); }
            set { SetRefEntity(PickingStorageLocationProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货批次ID
        /// </summary>
        [Label("拣货批次")]

        public static readonly IRefIdProperty PickingLotIdProperty = P<ShippingOrderAssignBase>.RegisterRefId(e => e.PickingLotId, ReferenceType.Normal);

        /// <summary>
        /// Id of the picking lot; the PickingLotCode view reads through the reference built on it.
        /// </summary>
        public double? PickingLotId
        {
            get { return (double?)GetRefNullableId(PickingLotIdProperty); }
            set { SetRefNullableId(PickingLotIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货批次信息
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Commom.Lot> PickingLotProperty = P<ShippingOrderAssignBase>.RegisterRef(
            e => e.PickingLot, PickingLotIdProperty);

        /// <summary>
        /// The Lot type is written with its full namespace, which selects
        /// CYVIVO.Inventory.Commom.Lot whatever other imported namespaces contain.
        /// </summary>
        public CYVIVO.Inventory.Commom.Lot PickingLot
        {
            get { return GetRefEntity(PickingLotProperty); }
            set { SetRefEntity(PickingLotProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货人ID
        /// </summary>
        [Label("拣货人")]

        public static readonly IRefIdProperty PickerIdProperty = P<ShippingOrderAssignBase>.RegisterRefId(e => e.PickerId, ReferenceType.Normal);

        /// <summary>
        /// Id of the picker; PickerName reads through the reference built on it.
        /// </summary>
        public double? PickerId
        {
            get { return (double?)GetRefNullableId(PickerIdProperty); }
            set { SetRefNullableId(PickerIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 拣货人信息
        /// </summary>
        public static readonly RefEntityProperty<Employee> PickerProperty = P<ShippingOrderAssignBase>.RegisterRef(
            e => e.Picker, PickerIdProperty);

        /// <summary>
        /// Employee, the same type as Assigner and Shipper, but each has its own id property, so
        /// all three can point to different employees.
        /// </summary>
        public Employee Picker
        {
            get { return GetRefEntity(PickerProperty); }
            set { SetRefEntity(PickerProperty, value); }
        }

        /// <summary>
        /// 获取或设置 目标库位ID
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty TargetStorageLocationIdProperty = P<ShippingOrderAssignBase>.RegisterRefId(e => e.TargetStorageLocationId, ReferenceType.Normal);

        /// <summary>
        /// Id of the target location; TargetLocCode reads through the reference built on it and is
        /// independent of the picking location.
        /// </summary>
        public double? TargetStorageLocationId
        {
            get { return (double?)GetRefNullableId(TargetStorageLocationIdProperty); }
            set { SetRefNullableId(TargetStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 目标库位信息
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> TargetStorageLocationProperty = P<ShippingOrderAssignBase>.RegisterRef(
            e => e.TargetStorageLocation, TargetStorageLocationIdProperty);

        public StorageLocation TargetStorageLocation
        {
            get { return GetRefEntity(TargetStorageLocationProperty); }
            set { SetRefEntity(TargetStorageLocationProperty, value); }
        }


        /// <summary>
        /// 获取或设置 发货人ID
        /// </summary>
        [Label("发货人")]

        public static readonly IRefIdProperty ShipperIdProperty = P<ShippingOrderAssignBase>.RegisterRefId(e => e.ShipperId, ReferenceType.Normal);

        /// <summary>
        /// Id of the shipper, following the same nullable-id pattern as the other references.
        /// </summary>
        public double? ShipperId
        {
            get { return (double?)GetRefNullableId(ShipperIdProperty); }
            set { SetRefNullableId(ShipperIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 发货人信息
        /// </summary>
        public static readonly RefEntityProperty<Employee> ShipperProperty = P<ShippingOrderAssignBase>.RegisterRef(
            e => e.Shipper, ShipperIdProperty);

        /// <summary>
        /// Entity side of the shipper reference, bound to ShipperIdProperty.
        /// </summary>
        public Employee Shipper
        {
            get { return GetRefEntity(ShipperProperty); }
            set { SetRefEntity(ShipperProperty, value); }
        }

        /// <summary>
        /// 获取或设置 发货数量
        /// </summary>
        [Label("发货数量")]

        public static readonly Property<decimal?> ShippingQtyProperty = P<ShippingOrderAssignBase>.Register(
            e => e.ShippingQty);

        /// <summary>
        /// Nullable decimal like PickingQty; the class does not compare the shipped amount with the
        /// picked or allotted amounts.
        /// </summary>
        public decimal? ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// 拣货库存
        /// </summary>
        [Label("拣货库存")]

        public static readonly IRefIdProperty PickingLotLpnOnhandIdProperty = P<ShippingOrderAssignBase>.RegisterRefId(e => e.PickingLotLpnOnhandId, ReferenceType.Normal);

        /// <summary>
        /// Id of the picked on-hand stock record; most view properties in the closing region read
        /// their values through the reference built on it.
        /// </summary>
        public double? PickingLotLpnOnhandId
        {
            get { return (double?)GetRefNullableId(PickingLotLpnOnhandIdProperty); }
            set { SetRefNullableId(PickingLotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the on-hand reference, registered against PickingLotLpnOnhandIdProperty
        /// like the other pairs.
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> PickingLotLpnOnhandProperty = P<ShippingOrderAssignBase>.RegisterRef(
            e => e.PickingLotLpnOnhand, PickingLotLpnOnhandIdProperty);

        public LotLpnOnhand PickingLotLpnOnhand
        {
            get { return GetRefEntity(PickingLotLpnOnhandProperty); }
            set { SetRefEntity(PickingLotLpnOnhandProperty, value); }
        }


        /// <summary>
        /// Registered with no Label or MaxLength, so no length limit is declared for it; the value
        /// is kept as text and this class never converts it to a number.
        /// </summary>
        public static readonly Property<string> AssignQtyExtProperty = P<ShippingOrderAssignBase>.Register(e => e.AssignQtyExt);

        public string AssignQtyExt
        {
            get { return GetProperty(AssignQtyExtProperty); }
            set { SetProperty(AssignQtyExtProperty, value); }
        }

        /// <summary>
        /// 需处理数
        /// </summary>
        [Label("需处理数")]
        public static readonly Property<decimal> HandleQtyProperty = P<ShippingOrderAssignBase>.Register(
            e => e.HandleQty);

        /// <summary>
        /// Non-nullable decimal, unlike the other quantities, so it cannot express "not set" the
        /// way PickingQty or ShippingQty can.
        /// </summary>
        public decimal HandleQty
        {
            get { return GetProperty(HandleQtyProperty); }
            set { SetProperty(HandleQtyProperty, value); }
        }
        /// <summary>
        /// ErpKey
        /// </summary>
        [Label("ErpKey")]
        public static readonly Property<string> ErpKeyProperty = P<ShippingOrderAssignBase>.Register(
            e => e.ErpKey);

        /// <summary>
        /// ERP key as free text with no MaxLength; nothing here checks its format or links it to
        /// ErpBillKey.
        /// </summary>
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }
        /// <summary>
        /// 注册证号
        /// </summary>
        [Label("注册证号")]
        public static readonly Property<string> FEvtatroZczh1Property = P<ShippingOrderAssignBase>.Register(
            e => e.FEvtatroZczh1);

        /// <summary>
        /// Plain string with no length limit declared; the name is used as it stands.
        /// </summary>
        public string FEvtatroZczh1
        {
            get { return GetProperty(FEvtatroZczh1Property); }
            set { SetProperty(FEvtatroZczh1Property, value); }
        }
        /// <summary>
        /// 有效期限
        /// </summary>
        [Label("有效期限")]
        public static readonly Property<string> FEvtatroYxqxProperty = P<ShippingOrderAssignBase>.Register(
            e => e.FEvtatroYxqx);

        /// <summary>
        /// Stored as a string even though its label names a period of time; this class neither
        /// parses nor validates it as a date.
        /// </summary>
        public string FEvtatroYxqx
        {
            get { return GetProperty(FEvtatroYxqxProperty); }
            set { SetProperty(FEvtatroYxqxProperty, value); }
        }
        /// <summary>
        /// 是否上传ERP
        /// </summary>
        [Label("是否上传ERP")]
        public static readonly Property<bool> IsUploadErpProperty = P<ShippingOrderAssignBase>.Register(e => e.IsUploadErp);

        /// <summary>
        /// One of two separate ERP upload flags; nothing here keeps it consistent with
        /// IsUploadErpSave.
        /// </summary>
        public bool IsUploadErp
        {
            get { return GetProperty<bool>(IsUploadErpProperty); }
            set { SetProperty<bool>(IsUploadErpProperty, value); }
        }
        /// <summary>
        /// 是否上传ERP保存
        /// </summary>
        [Label("是否上传ERP保存")]
        public static readonly Property<bool> IsUploadErpSaveProperty = P<ShippingOrderAssignBase>.Register(e => e.IsUploadErpSave);

        /// <summary>
        /// Set and read independently of IsUploadErp; a caller must update each flag on its own.
        /// </summary>
        public bool IsUploadErpSave
        {
            get { return GetProperty<bool>(IsUploadErpSaveProperty); }
            set { SetProperty<bool>(IsUploadErpSaveProperty, value); }
        }
        /// <summary>
        /// ERP单号
        /// </summary>
        [Label("ERP单号")]
        public static readonly Property<string> ErpBillNoProperty = P<ShippingOrderAssignBase>.Register(
            e => e.ErpBillNo);

        /// <summary>
        /// ERP bill number held as text, separate from the key in ErpBillKey.
        /// </summary>
        public string ErpBillNo
        {
            get { return GetProperty(ErpBillNoProperty); }
            set { SetProperty(ErpBillNoProperty, value); }
        }
        /// <summary>
        /// ERP主表内码
        /// </summary>
        [Label("ERP主表内码")]
        public static readonly Property<string> ErpBillKeyProperty = P<ShippingOrderAssignBase>.Register(
            e => e.ErpBillKey);

        /// <summary>
        /// ERP header key held as text, kept apart from both ErpKey and ErpBillNo.
        /// </summary>
        public string ErpBillKey
        {
            get { return GetProperty(ErpBillKeyProperty); }
            set { SetProperty(ErpBillKeyProperty, value); }
        }
        /// <summary>
        /// 套件父项ErpKey
        /// </summary>
        [Label("套件父项ErpKey")]
        public static readonly Property<string> SuiteErpKeyProperty = P<ShippingOrderAssignBase>.Register(
            e => e.SuiteErpKey);

        /// <summary>
        /// Key of a parent ERP item for kit lines, held as text; no reference to another entity is
        /// registered for it.
        /// </summary>
        public string SuiteErpKey
        {
            get { return GetProperty(SuiteErpKeyProperty); }
            set { SetProperty(SuiteErpKeyProperty, value); }
        }
        /// <summary>
        /// 发货序号
        /// </summary>
        [Label("发货序号")]
        public static readonly Property<int?> ShippingTimesProperty = P<ShippingOrderAssignBase>.Register(
            e => e.ShippingTimes);

        /// <summary>
        /// Nullable int, so a line with no sequence stays null rather than 0.
        /// </summary>
        public int? ShippingTimes
        {
            get { return GetProperty(ShippingTimesProperty); }
            set { SetProperty(ShippingTimesProperty, value); }
        }
        /// <summary>
        /// LotAtt08
        /// </summary>
        [Label("BOM版本")]
        public static readonly Property<string> LotAtt08Property = P<ShippingOrderAssignBase>.Register(
            e => e.LotAtt08);

        /// <summary>
        /// Plain string whose label differs from its summary text; the stored value is not
        /// interpreted by this class.
        /// </summary>
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }

        #region 视图属性

        /// <summary>
        /// 拣货库位
        /// </summary>
        [Label("拣货库位")]
        public static readonly Property<string> PickingLocCodeProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLocCode,
            p => p.PickingStorageLocation.Code);

        /// <summary>
        /// View property registered with RegisterView and a path through PickingStorageLocation to
        /// Code; it has only a getter, so it cannot be assigned through this class.
        /// </summary>
        public string PickingLocCode
        {
            get { return GetProperty(PickingLocCodeProperty); }
        }
        /// <summary>
        /// 拣货批次
        /// </summary>
        [Label("拣货批次")]
        public static readonly Property<string> PickingLotCodeProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotCode,
            p => p.PickingLot.Code);

        /// <summary>
        /// Follows PickingLot to its Code, the same getter-only pattern as PickingLocCode.
        /// </summary>
        public string PickingLotCode
        {
            get { return GetProperty(PickingLotCodeProperty); }
        }

        /// <summary>
        /// 拣货库存状态
        /// </summary>
        [Label("拣货库存状态")]
        public static readonly Property<OnhandState?> PickingLotLpnOnhandStateProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandState,
            p => p.PickingLotLpnOnhand.State);

        /// <summary>
        /// Nullable OnhandState taken from the linked on-hand record's State.
        /// </summary>
        public OnhandState? PickingLotLpnOnhandState
        {
            get { return GetProperty(PickingLotLpnOnhandStateProperty); }
        }
        /// <summary>
        /// 拣货库存货主
        /// </summary>
        [Label("拣货库存货主")]
        public static readonly Property<string> PickingLotLpnOnhandStorerCodeProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandStorerCode,
            p => p.PickingLotLpnOnhand.StorerCode);

        /// <summary>
        /// Storer code of the linked on-hand record, read through PickingLotLpnOnhand.
        /// </summary>
        public string PickingLotLpnOnhandStorerCode
        {
            get { return GetProperty(PickingLotLpnOnhandStorerCodeProperty); }
        }
        /// <summary>
        /// 拣货库存项目号
        /// </summary>
        [Label("拣货库存项目号")]
        public static readonly Property<string> PickingLotLpnOnhandProjectNoProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandProjectNo,
            p => p.PickingLotLpnOnhand.ProjectNo);

        /// <summary>
        /// Project number of the linked on-hand record, read through the same reference.
        /// </summary>
        public string PickingLotLpnOnhandProjectNo
        {
            get { return GetProperty(PickingLotLpnOnhandProjectNoProperty); }
        }
        /// <summary>
        /// 拣货库存任务号
        /// </summary>
        [Label("拣货库存任务号")]
        public static readonly Property<string> PickingLotLpnOnhandTaskNoProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandTaskNo,
            p => p.PickingLotLpnOnhand.TaskNo);

        /// <summary>
        /// Task number of the linked on-hand record, read through the same reference.
        /// </summary>
        public string PickingLotLpnOnhandTaskNo
        {
            get { return GetProperty(PickingLotLpnOnhandTaskNoProperty); }
        }
        /// <summary>
        /// 拣货库存可用数
        /// </summary>
        [Label("拣货库存可用数")]
        public static readonly Property<decimal> PickingLotLpnOnhandAvailableQtyProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandAvailableQty,
            p => p.PickingLotLpnOnhand.AvailableQty);

        /// <summary>
        /// Available quantity of the linked on-hand record; this class only reads it and does no
        /// arithmetic with the other on-hand quantities.
        /// </summary>
        public decimal PickingLotLpnOnhandAvailableQty
        {
            get { return GetProperty(PickingLotLpnOnhandAvailableQtyProperty); }
        }
        /// <summary>
        /// 拣货库存分配数
        /// </summary>
        [Label("拣货库存分配数")]
        public static readonly Property<decimal> PickingLotLpnOnhandAllottedQtyProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandAllottedQty,
            p => p.PickingLotLpnOnhand.AllottedQty);

        /// <summary>
        /// Allotted quantity of the linked on-hand record, read alongside the available, on-hand
        /// and frozen figures.
        /// </summary>
        public decimal PickingLotLpnOnhandAllottedQty
        {
            get { return GetProperty(PickingLotLpnOnhandAllottedQtyProperty); }
        }
        /// <summary>
        /// 拣货库存现有量
        /// </summary>
        [Label("拣货库存现有量")]
        public static readonly Property<decimal> PickingLotLpnOnhandQtyProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandQty,
            p => p.PickingLotLpnOnhand.Qty);

        /// <summary>
        /// On-hand quantity of the linked record; non-nullable decimal like the other on-hand
        /// views.
        /// </summary>
        public decimal PickingLotLpnOnhandQty
        {
            get { return GetProperty(PickingLotLpnOnhandQtyProperty); }
        }
        /// <summary>
        /// 拣货库存冻结数
        /// </summary>
        [Label("拣货库存冻结数")]
        public static readonly Property<decimal> PickingLotLpnOnhandFreezingQtyProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandFreezingQty,
            p => p.PickingLotLpnOnhand.FreezingQty);

        /// <summary>
        /// Frozen quantity of the linked on-hand record, read through the same path as the other
        /// quantities.
        /// </summary>
        public decimal PickingLotLpnOnhandFreezingQty
        {
            get { return GetProperty(PickingLotLpnOnhandFreezingQtyProperty); }
        }
        /// <summary>
        /// 拣货物料扩展属性
        /// </summary>
        [Label("拣货物料扩展属性")]
        public static readonly Property<string> PickingLotLpnOnhandItemExtPropNameProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingLotLpnOnhandItemExtPropName,
            p => p.PickingLotLpnOnhand.ItemExtPropName);

        /// <summary>
        /// Extended item property name, taken from the linked on-hand record.
        /// </summary>
        public string PickingLotLpnOnhandItemExtPropName
        {
            get { return GetProperty(PickingLotLpnOnhandItemExtPropNameProperty); }
        }
        /// <summary>
        /// 拣货人名称
        /// </summary>
        [Label("拣货人名称")]
        public static readonly Property<string> PickerNameProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickerName,
            p => p.Picker.Name);

        /// <summary>
        /// Picker's name, read through the Picker reference.
        /// </summary>
        public string PickerName
        {
            get { return GetProperty(PickerNameProperty); }
        }

        /// <summary>
        /// 目标库位
        /// </summary>
        [Label("目标库位")]
        public static readonly Property<string> TargetLocCodeProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.TargetLocCode,
            p => p.TargetStorageLocation.Code);

        /// <summary>
        /// Code of the target location, read through TargetStorageLocation rather than the picking
        /// location.
        /// </summary>
        public string TargetLocCode
        {
            get { return GetProperty(TargetLocCodeProperty); }
        }
        /// <summary>
        /// 拣货库存状态
        /// </summary>
        [Label("拣货库存状态")]
        public static readonly Property<OnhandState?> PickOnhandStateProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickOnhandState,
            p => p.PickingLotLpnOnhand.State);

        /// <summary>
        /// Uses the same path as PickingLotLpnOnhandState, PickingLotLpnOnhand.State, so both
        /// properties return the same value.
        /// </summary>
        public OnhandState? PickOnhandState
        {
            get { return GetProperty(PickOnhandStateProperty); }
        }

        /// <summary>
        /// 是否立库库位
        /// </summary>
        [Label("是否立库库位")]
        public static readonly Property<bool> IsAutomatedLocProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.IsAutomatedLoc,
            p => p.SourceStorageLocation.Area.IsAutomatedArea);

        /// <summary>
        /// Follows SourceStorageLocation, which is not declared in this class and so is inherited;
        /// it therefore reports on the source location's area, not on PickingStorageLocation, and
        /// the two can differ.
        /// </summary>
        public bool IsAutomatedLoc
        {
            get { return GetProperty(IsAutomatedLocProperty); }
        }
        /// <summary>
        /// 拣货库区ID
        /// </summary>
        [Label("拣货库区ID")]
        public static readonly Property<double> PickingAreaIdProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickingAreaId,
            p => p.PickingStorageLocation.AreaId);

        /// <summary>
        /// Typed as a non-nullable double, unlike the nullable PickingStorageLocationId, and read
        /// from the picking location's AreaId.
        /// </summary>
        public double PickingAreaId
        {
            get { return GetProperty(PickingAreaIdProperty); }
        }
        /// <summary>
        /// 拣货库位
        /// </summary>
        [Label("拣货库位")]
        public static readonly Property<string> PickLocCodeProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.PickLocCode,
            p => p.PickingStorageLocation.Code);

        /// <summary>
        /// Same path as PickingLocCode, PickingStorageLocation.Code, so the two views always hold
        /// the same value.
        /// </summary>
        public string PickLocCode
        {
            get { return GetProperty(PickLocCodeProperty); }
        }
        /// <summary>
        /// 分配人名称
        /// </summary>
        [Label("分配人名称")]
        public static readonly Property<string> AssignerNameProperty = P<ShippingOrderAssignBase>.RegisterView(e => e.AssignerName,
            p => p.Assigner.Name);

        /// <summary>
        /// Assigner's name, read through the Assigner reference that AssignerId sets up.
        /// </summary>
        public string AssignerName
        {
            get { return GetProperty(AssignerNameProperty); }
        }
        #endregion
    }
}
