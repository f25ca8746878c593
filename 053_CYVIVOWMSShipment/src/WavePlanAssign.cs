/*
 * Defines one allocation row of a wave plan, linking it to its wave plan line, item, picking
 * stock, lot, source and target locations, container, and the employees who ran and picked it.
 * Each value is declared as a static registered property and exposed through an instance accessor
 * that reads and writes the base class's property store instead of a backing field. References
 * come in pairs: an id property, and an entity property registered against that id, so both
 * accessors address one stored link. The last group are view properties, registered with a path
 * through those references and given getters only, so their values come from the related entities.
 * Only the link to the owning wave plan is registered as a parent reference; all the others are
 * normal.
 */
using System;
using CYVIVO;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次分配明细
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("波次分配明细")]
    public class WavePlanAssign : BaseAssign
    {
        #region 属性
        /// <summary>
        /// 分配行号
        /// </summary>
        [Label("分配行号")]
        public static readonly Property<string> AssignIdProperty = P<WavePlanAssign>.Register(e => e.AssignId);

        /// <summary>
        /// 拣货LPN
        /// </summary>
        [Label("拣货LPN")]
        public static readonly Property<string> PickingLpnProperty = P<WavePlanAssign>.Register(e => e.PickingLpn);

        /// <summary>
        /// 目标LPN
        /// </summary>
        [Label("目标LPN")]
        public static readonly Property<string> TargetLpnProperty = P<WavePlanAssign>.Register(e => e.TargetLpn);

        /// <summary>
        /// 是否手工分配
        /// </summary>
        [Label("是否手工分配")]
        public static readonly Property<bool> IsManualProperty = P<WavePlanAssign>.Register(e => e.IsManual);

        /// <summary>
        /// 是否运行
        /// </summary>
        [Label("是否运行")]
        public static readonly Property<bool> IsRunProperty = P<WavePlanAssign>.Register(e => e.IsRun);

        /// <summary>
        /// 运行时间
        /// </summary>
        [Label("运行时间")]
        public static readonly Property<DateTime?> RunDateProperty = P<WavePlanAssign>.Register(e => e.RunDate);

        /// <summary>
        /// 是否拣货
        /// </summary>
        [Label("是否拣货")]
        public static readonly Property<bool> IsPickingProperty = P<WavePlanAssign>.Register(e => e.IsPicking);

        /// <summary>
        /// 拣货时间
        /// </summary>
        [Label("拣货时间")]
        public static readonly Property<DateTime?> PickingDateProperty = P<WavePlanAssign>.Register(e => e.PickingDate);

        /// <summary>
        /// 拣货数
        /// </summary>
        [Label("拣货数")]
        public static readonly Property<decimal?> PickingQtyProperty = P<WavePlanAssign>.Register(e => e.PickingQty);

        /// <summary>
        /// 拣货库位(查询)
        /// </summary>
        public static readonly IRefIdProperty PickingStorageLocationIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.PickingStorageLocationId, ReferenceType.Normal);

        /// <summary>
        ///  拣货库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> PickingStorageLocationProperty = P<WavePlanAssign>.RegisterRef(e => e.PickingStorageLocation, PickingStorageLocationIdProperty);

        /// <summary>
        /// 容器(查询)
        /// </summary>
        public static readonly IRefIdProperty ContainerIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.ContainerId, ReferenceType.Normal);

        /// <summary>
        ///  容器
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.WMS.Containers.Container> ContainerProperty = P<WavePlanAssign>.RegisterRef(e => e.Container, ContainerIdProperty);

        /// <summary>
        /// 货品(查询)
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        ///  货品
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<WavePlanAssign>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 运行人(查询)
        /// </summary>
        public static readonly IRefIdProperty RunerIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.RunerId, ReferenceType.Normal);

        /// <summary>
        ///  运行人
        /// </summary>
        public static readonly RefEntityProperty<Employee> RunerProperty = P<WavePlanAssign>.RegisterRef(e => e.Runer, RunerIdProperty);

        /// <summary>
        /// 拣货人(查询)
        /// </summary>
        public static readonly IRefIdProperty PickerIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.PickerId, ReferenceType.Normal);

        /// <summary>
        ///  拣货人
        /// </summary>
        public static readonly RefEntityProperty<Employee> PickerProperty = P<WavePlanAssign>.RegisterRef(e => e.Picker, PickerIdProperty);

        /// <summary>
        /// 波次计划明细(查询)
        /// </summary>
        public static readonly IRefIdProperty WavePlanDetailIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.WavePlanDetailId, ReferenceType.Normal);

        /// <summary>
        ///  波次计划明细
        /// </summary>
        public static readonly RefEntityProperty<WavePlanDetail> WavePlanDetailProperty = P<WavePlanAssign>.RegisterRef(e => e.WavePlanDetail, WavePlanDetailIdProperty);

        /// <summary>
        /// 目标库位(查询)
        /// </summary>
        public static readonly IRefIdProperty TargetStorageLocationIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.TargetStorageLocationId, ReferenceType.Normal);

        /// <summary>
        ///  目标库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> TargetStorageLocationProperty = P<WavePlanAssign>.RegisterRef(e => e.TargetStorageLocation, TargetStorageLocationIdProperty);

        /// <summary>
        /// 拣货批次库位库存(查询)
        /// </summary>
        public static readonly IRefIdProperty PickingLotLpnOnhandIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.PickingLotLpnOnhandId, ReferenceType.Normal);

        /// <summary>
        ///  拣货批次库位库存
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> PickingLotLpnOnhandProperty = P<WavePlanAssign>.RegisterRef(e => e.PickingLotLpnOnhand, PickingLotLpnOnhandIdProperty);

        /// <summary>
        /// 拣货批次(查询)
        /// </summary>
        public static readonly IRefIdProperty PickingLotIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.PickingLotId, ReferenceType.Normal);

        /// <summary>
        ///  拣货批次
        /// </summary>
        public static readonly RefEntityProperty<Inventory.Commom.Lot> PickingLotProperty = P<WavePlanAssign>.RegisterRef(e => e.PickingLot, PickingLotIdProperty);

        /// <summary>
        /// 波次计划(主表)
        /// </summary>
        public static readonly IRefIdProperty WavePlanIdProperty = P<WavePlanAssign>.RegisterRefId(e => e.WavePlanId, ReferenceType.Parent);

        /// <summary>
        ///  波次计划
        /// </summary>
        public static readonly RefEntityProperty<WavePlan> WavePlanProperty = P<WavePlanAssign>.RegisterRef(e => e.WavePlan, WavePlanIdProperty);

        /// <summary>
        /// 播种数
        /// </summary>
        [Label("播种数")]
        public static readonly Property<decimal> SowQtyProperty = P<WavePlanAssign>.Register(e => e.SowQty);

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WavePlanAssign>.Register(e => e.Remark);

        /// <summary>
        /// 净重
        /// </summary>
        public static readonly Property<decimal?> NetWeightProperty = P<WavePlanAssign>.Register(e => e.NetWeight);

        /// <summary>
        /// 体积
        /// </summary>
        public static readonly Property<decimal?> VolumeProperty = P<WavePlanAssign>.Register(e => e.Volume);

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<WavePlanAssign>.RegisterView(e => e.LineNo, p => p.WavePlanDetail.LineNo );

        /// <summary>
        /// 拣货库位
        /// </summary>
        [Label("拣货库位")]
        public static readonly Property<string> PickingStorageLocationNameProperty = P<WavePlanAssign>.RegisterView(e => e.PickingStorageLocationName, p => p.PickingStorageLocation.Name );

        /// <summary>
        /// 拣货库存状态
        /// </summary>
        [Label("拣货库存状态")]
        public static readonly Property<OnhandState> PickingStateProperty = P<WavePlanAssign>.RegisterView(e => e.PickingState, p => p.PickingLotLpnOnhand.State );

        /// <summary>
        /// 目标库位编码
        /// </summary>
        [Label("目标库位编码")]
        public static readonly Property<string> TargetLocCodeProperty = P<WavePlanAssign>.RegisterView(e => e.TargetLocCode, p => p.TargetStorageLocation.Code );

        /// <summary>
        /// 目标库位
        /// </summary>
        [Label("目标库位")]
        public static readonly Property<string> TargetStorageLocationNameProperty = P<WavePlanAssign>.RegisterView(e => e.TargetStorageLocationName, p => p.TargetStorageLocation.Name );

        /// <summary>
        /// 运行人
        /// </summary>
        [Label("运行人")]
        public static readonly Property<string> RunerNameProperty = P<WavePlanAssign>.RegisterView(e => e.RunerName, p => p.Runer.Name );

        /// <summary>
        /// 拣货批次
        /// </summary>
        [Label("拣货批次")]
        public static readonly Property<string> PickingLotCodeProperty = P<WavePlanAssign>.RegisterView(e => e.PickingLotCode, p => p.PickingLot.Code );

        /// <summary>
        /// 拣货人
        /// </summary>
        [Label("拣货人")]
        public static readonly Property<string> PickerNameProperty = P<WavePlanAssign>.RegisterView(e => e.PickerName, p => p.Picker.Name );

        /// <summary>
        /// 波次计划号
        /// </summary>
        [Label("波次计划号")]
        public static readonly Property<string> WavePlanCodeProperty = P<WavePlanAssign>.RegisterView(e => e.WavePlanCode, p => p.WavePlan.Code );

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<Core.Enums.OrderType> OrderTypeProperty = P<WavePlanAssign>.RegisterView(e => e.OrderType, p => p.WavePlan.OrderType );

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<WavePlanAssign>.RegisterView(e => e.WarehouseCode, p => p.WavePlan.Warehouse.Code );

        /// <summary>
        /// 分配行号
        /// </summary>
        public string AssignId
        {
            // The getter hands back whatever the store holds for AssignIdProperty. This accessor
            // applies no format, trimming or uniqueness check to the value.
            get { return GetProperty(AssignIdProperty); }
            // There is no field behind AssignId, so going through SetProperty is the only way code
            // in this class changes the stored value.
            set { SetProperty(AssignIdProperty, value); }
        }

        /// <summary>
        /// 拣货LPN
        /// </summary>
        public string PickingLpn
        {
            // PickingLpn and TargetLpn are independent strings. Nothing here checks that they
            // differ or that either one matches the referenced Container.
            get { return GetProperty(PickingLpnProperty); }
            set { SetProperty(PickingLpnProperty, value); }
        }
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string TargetLpn
        {
            get { return GetProperty(TargetLpnProperty); }
            set { SetProperty(TargetLpnProperty, value); }
        }
        /// <summary>
        /// 是否手工分配
        /// </summary>
        public bool IsManual
        {
            // IsManual is a non-nullable bool, so it can only hold true or false and cannot record
            // an unknown state.
            get { return GetProperty(IsManualProperty); }
            set { SetProperty(IsManualProperty, value); }
        }
        /// <summary>
        /// 是否运行
        /// </summary>
        public bool IsRun
        {
            // IsRun, RunDate and RunerId are stored separately. Setting IsRun fills in neither the
            // date nor the runner, so code that marks a run must set all three itself.
            get { return GetProperty(IsRunProperty); }
            set { SetProperty(IsRunProperty, value); }
        }
        /// <summary>
        /// 运行时间
        /// </summary>
        public DateTime? RunDate
        {
            // RunDate is nullable, so a row that has not run can hold null here while IsRun stays
            // false.
            get { return GetProperty(RunDateProperty); }
            set { SetProperty(RunDateProperty, value); }
        }
        /// <summary>
        /// 是否拣货
        /// </summary>
        public bool IsPicking
        {
            // Picking follows the same pattern as running. IsPicking, PickingDate, PickingQty and
            // PickerId are each set on their own in this class.
            get { return GetProperty(IsPickingProperty); }
            set { SetProperty(IsPickingProperty, value); }
        }
        /// <summary>
        /// 拣货时间
        /// </summary>
        public DateTime? PickingDate
        {
            get { return GetProperty(PickingDateProperty); }
            set { SetProperty(PickingDateProperty, value); }
        }
        /// <summary>
        /// 拣货数
        /// </summary>
        public decimal? PickingQty
        {
            // PickingQty is a nullable decimal, while SowQty is not. Sums over picked quantities
            // must handle null, because C# lifted arithmetic gives null + 5 = null.
            get { return GetProperty(PickingQtyProperty); }
            set { SetProperty(PickingQtyProperty, value); }
        }
        /// <summary>
        /// 拣货库位(查询)
        /// </summary>
        public double? PickingStorageLocationId
        {
            // The stored id is cast to double?, matching the double ids used by every reference in
            // this class. An empty link reads as null.
            get { return (double?)GetRefNullableId(PickingStorageLocationIdProperty); }
            // Setting null clears the picking location link. PickingStorageLocationProperty was
            // registered against this id property, so the entity accessor works on the same link.
            set { SetRefNullableId(PickingStorageLocationIdProperty, value); }
        }

        /// <summary>
        ///  拣货库位
        /// </summary>
        public StorageLocation PickingStorageLocation
        {
            // The entity is reached through PickingStorageLocationIdProperty. Setting it here and
            // setting PickingStorageLocationId change the same reference, and
            // PickingStorageLocationName reads Name through it.
            get { return GetRefEntity(PickingStorageLocationProperty); }
            set { SetRefEntity(PickingStorageLocationProperty, value); }
        }

        /// <summary>
        /// 容器(查询)
        /// </summary>
        public double? ContainerId
        {
            // The container link is optional, like the picking location, and is read through the
            // nullable id accessor.
            get { return (double?)GetRefNullableId(ContainerIdProperty); }
            set { SetRefNullableId(ContainerIdProperty, value); }
        }

        /// <summary>
        ///  容器
        /// </summary>
        public CYVIVO.WMS.Containers.Container Container
        {
            // The type is fully qualified, so it always resolves to
            // CYVIVO.WMS.Containers.Container whatever the using directives above import.
            get { return GetRefEntity(ContainerProperty); }
            set { SetRefEntity(ContainerProperty, value); }
        }

        /// <summary>
        /// 货品(查询)
        /// </summary>
        public double ItemId
        {
            // Unlike the optional links, ItemId uses GetRefId with a cast to non-nullable double,
            // so the getter cannot return null for the item reference.
            get { return (double)GetRefId(ItemIdProperty); }
            // SetRefId takes a plain double, so this setter has no way to clear the item link. It
            // can only point it at another id.
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        ///  货品
        /// </summary>
        public Items.Item Item
        {
            // Item is registered against ItemIdProperty, so reading it follows the same id that
            // ItemId exposes.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 运行人(查询)
        /// </summary>
        public double? RunerId
        {
            // RunerId is spelled as registered. RunerNameProperty reads p.Runer.Name, so renaming
            // this member means changing the registration lambdas as well.
            get { return (double?)GetRefNullableId(RunerIdProperty); }
            set { SetRefNullableId(RunerIdProperty, value); }
        }

        /// <summary>
        ///  运行人
        /// </summary>
        public Employee Runer
        {
            // Runer is the entity side of RunerIdProperty. It feeds the RunerName view.
            get { return GetRefEntity(RunerProperty); }
            set { SetRefEntity(RunerProperty, value); }
        }

        /// <summary>
        /// 拣货人(查询)
        /// </summary>
        public double? PickerId
        {
            // PickerId is optional, like RunerId, and is cleared by setting null.
            get { return (double?)GetRefNullableId(PickerIdProperty); }
            set { SetRefNullableId(PickerIdProperty, value); }
        }

        /// <summary>
        ///  拣货人
        /// </summary>
        public Employee Picker
        {
            // Picker and Runer are both Employee references held under separate id properties. One
            // person can fill both roles, or two different people can.
            get { return GetRefEntity(PickerProperty); }
            set { SetRefEntity(PickerProperty, value); }
        }

        /// <summary>
        /// 波次计划明细(查询)
        /// </summary>
        public double WavePlanDetailId
        {
            // WavePlanDetailId is non-nullable, like ItemId. The LineNo view reads
            // WavePlanDetail.LineNo through this link.
            get { return (double)GetRefId(WavePlanDetailIdProperty); }
            set { SetRefId(WavePlanDetailIdProperty, value); }
        }

        /// <summary>
        ///  波次计划明细
        /// </summary>
        public WavePlanDetail WavePlanDetail
        {
            // The detail entity is reached through WavePlanDetailIdProperty. Assigning it changes
            // the same link that WavePlanDetailId reads.
            get { return GetRefEntity(WavePlanDetailProperty); }
            set { SetRefEntity(WavePlanDetailProperty, value); }
        }

        /// <summary>
        /// 目标库位(查询)
        /// </summary>
        public double? TargetStorageLocationId
        {
            // The target location is optional. TargetLocCode and TargetStorageLocationName read
            // Code and Name through this link.
            get { return (double?)GetRefNullableId(TargetStorageLocationIdProperty); }
            set { SetRefNullableId(TargetStorageLocationIdProperty, value); }
        }

        /// <summary>
        ///  目标库位
        /// </summary>
        public StorageLocation TargetStorageLocation
        {
            // TargetStorageLocation and PickingStorageLocation share the StorageLocation type but
            // use separate id properties, so source and target are stored independently.
            get { return GetRefEntity(TargetStorageLocationProperty); }
            set { SetRefEntity(TargetStorageLocationProperty, value); }
        }

        /// <summary>
        /// 拣货批次库位库存(查询)
        /// </summary>
        public double? PickingLotLpnOnhandId
        {
            // The on-hand stock link feeds PickingState, which reads PickingLotLpnOnhand.State.
            get { return (double?)GetRefNullableId(PickingLotLpnOnhandIdProperty); }
            set { SetRefNullableId(PickingLotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        ///  拣货批次库位库存
        /// </summary>
        public LotLpnOnhand PickingLotLpnOnhand
        {
            // Setting this entity changes the same reference that PickingLotLpnOnhandId reads,
            // because the property was registered against that id.
            get { return GetRefEntity(PickingLotLpnOnhandProperty); }
            set { SetRefEntity(PickingLotLpnOnhandProperty, value); }
        }

        /// <summary>
        /// 拣货批次(查询)
        /// </summary>
        public double? PickingLotId
        {
            // The lot link is optional. PickingLotCode reads PickingLot.Code through it.
            get { return (double?)GetRefNullableId(PickingLotIdProperty); }
            set { SetRefNullableId(PickingLotIdProperty, value); }
        }

        /// <summary>
        ///  拣货批次
        /// </summary>
        public Inventory.Commom.Lot PickingLot
        {
            // Inventory.Commom.Lot is a namespace-relative name that resolves from within the
            // CYVIVO namespace.
            get { return GetRefEntity(PickingLotProperty); }
            set { SetRefEntity(PickingLotProperty, value); }
        }

        /// <summary>
        /// 波次计划(主表)
        /// </summary>
        public double WavePlanId
        {
            // WavePlanId is the only id registered with ReferenceType.Parent, which marks this row
            // as owned by its WavePlan. Its getter is non-nullable, so the row is always read as
            // carrying a parent id.
            get { return (double)GetRefId(WavePlanIdProperty); }
            set { SetRefId(WavePlanIdProperty, value); }
        }

        /// <summary>
        ///  波次计划
        /// </summary>
        public WavePlan WavePlan
        {
            // Three views go through WavePlan: WavePlanCode, OrderType, and WarehouseCode via
            // WavePlan.Warehouse.Code.
            get { return GetRefEntity(WavePlanProperty); }
            set { SetRefEntity(WavePlanProperty, value); }
        }

        /// <summary>
        /// 播种数
        /// </summary>
        public decimal SowQty
        {
            // SowQty is a non-nullable decimal, unlike PickingQty, so it has no null state to
            // check.
            get { return GetProperty(SowQtyProperty); }
            set { SetProperty(SowQtyProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Remark is capped at 500 characters by the column setting in the entity
            // configuration.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 净重
        /// </summary>
        public decimal? NetWeight
        {
            // NetWeight and Volume are nullable decimals and, unlike most properties here, carry
            // no Label attribute.
            get { return GetProperty(NetWeightProperty); }
            set { SetProperty(NetWeightProperty, value); }
        }
        /// <summary>
        /// 体积
        /// </summary>
        public decimal? Volume
        {
            get { return GetProperty(VolumeProperty); }
            set { SetProperty(VolumeProperty, value); }
        }
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // View properties have no setter. LineNo comes from the registered path
            // p.WavePlanDetail.LineNo rather than from a value set on this entity.
            get { return GetProperty(LineNoProperty); }
        }
        /// <summary>
        /// 拣货库位
        /// </summary>
        public string PickingStorageLocationName
        {
            // This reads PickingStorageLocation.Name through the picking location link.
            get { return GetProperty(PickingStorageLocationNameProperty); }
        }
        /// <summary>
        /// 拣货库存状态
        /// </summary>
        public OnhandState PickingState
        {
            // PickingState is an OnhandState read from PickingLotLpnOnhand.State, so it reflects
            // the stock record rather than this row.
            get { return GetProperty(PickingStateProperty); }
        }
        /// <summary>
        /// 目标库位编码
        /// </summary>
        public string TargetLocCode
        {
            // TargetLocCode reads TargetStorageLocation.Code.
            get { return GetProperty(TargetLocCodeProperty); }
        }
        /// <summary>
        /// 目标库位
        /// </summary>
        public string TargetStorageLocationName
        {
            // TargetStorageLocationName reads TargetStorageLocation.Name.
            get { return GetProperty(TargetStorageLocationNameProperty); }
        }
        /// <summary>
        /// 运行人
        /// </summary>
        public string RunerName
        {
            // RunerName reads Runer.Name.
            get { return GetProperty(RunerNameProperty); }
        }
        /// <summary>
        /// 拣货批次
        /// </summary>
        public string PickingLotCode
        {
            // PickingLotCode reads PickingLot.Code.
            get { return GetProperty(PickingLotCodeProperty); }
        }
        /// <summary>
        /// 拣货人
        /// </summary>
        public string PickerName
        {
            // PickerName reads Picker.Name.
            get { return GetProperty(PickerNameProperty); }
        }
        /// <summary>
        /// 波次计划号
        /// </summary>
        public string WavePlanCode
        {
            // WavePlanCode reads WavePlan.Code through the parent link.
            get { return GetProperty(WavePlanCodeProperty); }
        }
        /// <summary>
        /// 订单类型
        /// </summary>
        public Core.Enums.OrderType OrderType
        {
            // OrderType is taken from WavePlan.OrderType, so every allocation of one plan reads
            // the same order type.
            get { return GetProperty(OrderTypeProperty); }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            // WarehouseCode goes two references deep: WavePlan, then its Warehouse, then Code.
            get { return GetProperty(WarehouseCodeProperty); }
        }

        #endregion

    }
}
