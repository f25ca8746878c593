/*
 * Holds one assignment line of a wave shipping order as a serializable view model with no logic of
 * its own. Each field is first registered as a static descriptor through P<class_name>, and the
 * matching instance property reads and writes its value through that descriptor with
 * GetProperty/SetProperty. Each referenced record (picking and target location, lot, container,
 * assigner, picker) appears twice: once as a nullable double id registered with RegisterRefId, and
 * once as an entity registered with RegisterRef and tied to that id descriptor. Plain code and
 * name strings sit beside those references, and nothing in this class keeps the two in step.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;

using class_name = CYVIVO.WMS.Shipment.WaveShippingOrderAssignViewModel;


namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单订单分配视图模型
    /// </summary>
    [Serializable()]
    [CYVIVO.RootEntity]
    public class WaveShippingOrderAssignViewModel : CYVIVO.Domain.ViewModel
    {

        #region 理论属性

        // 定义属性 x => x.ShippingOrderNo
        [CYVIVO.ObjectModel.Label("发运单号")]
        public static readonly CYVIVO.Domain.Property<string> ShippingOrderNoProperty = P<class_name>.Register<string>(e => e.ShippingOrderNo);
        // 定义属性 x => x.LineNo
        [CYVIVO.ObjectModel.Label("行号")]
        public static readonly CYVIVO.Domain.Property<string> LineNoProperty = P<class_name>.Register<string>(e => e.LineNo);
        // 定义属性 x => x.AssignId
        [CYVIVO.ObjectModel.Label("分配行号")]
        public static readonly CYVIVO.Domain.Property<string> AssignIdProperty = P<class_name>.Register<string>(e => e.AssignId);
        // 定义属性 x => x.ItemCode
        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<class_name>.Register<string>(e => e.ItemCode);
        // 定义属性 x => x.ItemName
        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<class_name>.Register<string>(e => e.ItemName);
        // 定义属性 x => x.ItemSpecificationModel
        [CYVIVO.ObjectModel.Label("物料规格")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecificationModelProperty = P<class_name>.Register<string>(e => e.ItemSpecificationModel);
        // 定义属性 x => x.ItemExtPropName
        [CYVIVO.ObjectModel.Label("物料扩展属性")]
        public static readonly CYVIVO.Domain.Property<string> ItemExtPropNameProperty = P<class_name>.Register<string>(e => e.ItemExtPropName);
        // 定义属性 x => x.ItemUnitName
        [CYVIVO.ObjectModel.Label("单位")]
        public static readonly CYVIVO.Domain.Property<string> ItemUnitNameProperty = P<class_name>.Register<string>(e => e.ItemUnitName);
        // 定义属性 x => x.AssignQty
        [CYVIVO.ObjectModel.Label("分配数")]
        public static readonly CYVIVO.Domain.Property<decimal> AssignQtyProperty = P<class_name>.Register<decimal>(e => e.AssignQty);
        // 定义属性 x => x.PickingStorageLocationId
        [CYVIVO.ObjectModel.Label("拣货库位")]
        public static readonly CYVIVO.Domain.IRefIdProperty PickingStorageLocationIdProperty = P<class_name>.RegisterRefId<double>(e => e.PickingStorageLocationId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// Entity descriptor for the picking location, built on PickingStorageLocationIdProperty.
        /// The id and the entity therefore describe one reference, so the id field must be
        /// registered before this line. Static initializers run in textual order, and reordering
        /// them would pass a null id descriptor here.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> PickingStorageLocationProperty = P<class_name>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.PickingStorageLocation, PickingStorageLocationIdProperty);
        // 定义属性 x => x.PickingLpn
        [CYVIVO.ObjectModel.Label("拣货LPN")]
        public static readonly CYVIVO.Domain.Property<string> PickingLpnProperty = P<class_name>.Register<string>(e => e.PickingLpn);
        // 定义属性 x => x.PickingLotId
        [CYVIVO.ObjectModel.Label("拣货批次")]
        public static readonly CYVIVO.Domain.IRefIdProperty PickingLotIdProperty = P<class_name>.RegisterRefId<double>(e => e.PickingLotId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// Binds the lot entity to PickingLotIdProperty in the same id-then-entity order. The
        /// namespace spelling Commom is used as it stands.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Commom.Lot> PickingLotProperty = P<class_name>.RegisterRef<CYVIVO.Inventory.Commom.Lot>(e => e.PickingLot, PickingLotIdProperty);
        // 定义属性 x => x.PickingLotLpnOnhandState
        [CYVIVO.ObjectModel.Label("拣货库存状态")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Inventory.Onhands.OnhandState?> PickingLotLpnOnhandStateProperty = P<class_name>.Register<CYVIVO.Inventory.Onhands.OnhandState?>(e => e.PickingLotLpnOnhandState);
        // 定义属性 x => x.TargetStorageLocationId
        [CYVIVO.ObjectModel.Label("目标库位")]
        public static readonly CYVIVO.Domain.IRefIdProperty TargetStorageLocationIdProperty = P<class_name>.RegisterRefId<double>(e => e.TargetStorageLocationId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// Target location entity descriptor, paired with TargetStorageLocationIdProperty just
        /// above. It is separate from the picking location pair even though both point at the same
        /// StorageLocation type.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> TargetStorageLocationProperty = P<class_name>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.TargetStorageLocation, TargetStorageLocationIdProperty);
        // 定义属性 x => x.TargetLpn
        [CYVIVO.ObjectModel.Label("目标LPN")]
        public static readonly CYVIVO.Domain.Property<string> TargetLpnProperty = P<class_name>.Register<string>(e => e.TargetLpn);
        // 定义属性 x => x.ContainerId
        [CYVIVO.ObjectModel.Label("目标容器")]
        public static readonly CYVIVO.Domain.IRefIdProperty ContainerIdProperty = P<class_name>.RegisterRefId<double>(e => e.ContainerId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// Container entity descriptor, tied to ContainerIdProperty. Like the other references, it
        /// is registered with ReferenceType.Default on the id side.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.WMS.Containers.Container> ContainerProperty = P<class_name>.RegisterRef<CYVIVO.WMS.Containers.Container>(e => e.Container, ContainerIdProperty);
        // 定义属性 x => x.PickingQty
        [CYVIVO.ObjectModel.Label("拣货数量")]
        public static readonly CYVIVO.Domain.Property<decimal?> PickingQtyProperty = P<class_name>.Register<decimal?>(e => e.PickingQty);
        // 定义属性 x => x.IsManual
        [CYVIVO.ObjectModel.Label("是否手工分配")]
        public static readonly CYVIVO.Domain.Property<bool> IsManualProperty = P<class_name>.Register<bool>(e => e.IsManual);
        // 定义属性 x => x.IsConfirm
        [CYVIVO.ObjectModel.Label("是否分配确认")]
        public static readonly CYVIVO.Domain.Property<bool> IsConfirmProperty = P<class_name>.Register<bool>(e => e.IsConfirm);
        // 定义属性 x => x.AssignerId
        [CYVIVO.ObjectModel.Label("确认分配人")]
        public static readonly CYVIVO.Domain.IRefIdProperty AssignerIdProperty = P<class_name>.RegisterRefId<double>(e => e.AssignerId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// Assigner and Picker both reference Employee but each has its own id descriptor. Setting
        /// one does not touch the other.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> AssignerProperty = P<class_name>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.Assigner, AssignerIdProperty);
        // 定义属性 x => x.AssignDate
        [CYVIVO.ObjectModel.Label("确认分配时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> AssignDateProperty = P<class_name>.Register<DateTime?>(e => e.AssignDate);
        // 定义属性 x => x.IsPicking
        [CYVIVO.ObjectModel.Label("是否拣货")]
        public static readonly CYVIVO.Domain.Property<bool> IsPickingProperty = P<class_name>.Register<bool>(e => e.IsPicking);
        // 定义属性 x => x.PickerId
        [CYVIVO.ObjectModel.Label("拣货人")]
        public static readonly CYVIVO.Domain.IRefIdProperty PickerIdProperty = P<class_name>.RegisterRefId<double>(e => e.PickerId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// Picker entity descriptor, bound to PickerIdProperty. It follows the same registration
        /// order as every other reference pair in this class.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> PickerProperty = P<class_name>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.Picker, PickerIdProperty);
        // 定义属性 x => x.PickingDate
        [CYVIVO.ObjectModel.Label("拣货时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> PackingDateProperty = P<class_name>.Register<DateTime?>(e => e.PickingDate);
        // 定义属性 x => x.PickingLotCode
        [CYVIVO.ObjectModel.Label("拣货批次")]
        public static readonly CYVIVO.Domain.Property<string> PickingLotCodeProperty = P<class_name>.Register<string>(e => e.PickingLotCode);
        // 定义属性 x => x.PickLocationCode
        [CYVIVO.ObjectModel.Label("拣货库位")]
        public static readonly CYVIVO.Domain.Property<string> PickLocationCodeProperty = P<class_name>.Register<string>(e => e.PickLocationCode);
        // 定义属性 x => x.TargetLocCode
        [CYVIVO.ObjectModel.Label("目标库位")]
        public static readonly CYVIVO.Domain.Property<string> TargetLocCodeProperty = P<class_name>.Register<string>(e => e.TargetLocCode);
        // 定义属性 x => x.AssignerName
        [CYVIVO.ObjectModel.Label("确认分配人")]
        public static readonly CYVIVO.Domain.Property<string> AssignerNameProperty = P<class_name>.Register<string>(e => e.AssignerName);
        // 定义属性 x => x.PickerName
        [CYVIVO.ObjectModel.Label("拣货人")]
        public static readonly CYVIVO.Domain.Property<string> PickerNameProperty = P<class_name>.Register<string>(e => e.PickerName);


        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            // The getter returns whatever is stored under ShippingOrderNoProperty. Every plain
            // property below uses this same descriptor lookup, so renaming a property means
            // changing the lambda in its Register call too.
            get { return GetProperty(ShippingOrderNoProperty); }
            // The value is written through the descriptor rather than to a field, so framework
            // code that works by descriptor sees the change.
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// 分配行号
        /// </summary>
        public string AssignId
        {
            get { return GetProperty(AssignIdProperty); }
            set { this.SetProperty(AssignIdProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 物料规格
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { this.SetProperty(ItemSpecificationModelProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { this.SetProperty(ItemUnitNameProperty, value); }
        }
        /// <summary>
        /// 分配数
        /// </summary>
        public decimal AssignQty
        {
            // AssignQty is a non-nullable decimal, so it cannot express "not set" the way the
            // nullable PickingQty can.
            get { return GetProperty(AssignQtyProperty); }
            set { this.SetProperty(AssignQtyProperty, value); }
        }
        /// <summary>
        /// 拣货库位
        /// </summary>
        public double? PickingStorageLocationId
        {
            // The id is registered as double but exposed as double? through GetRefNullableId, so a
            // line with no picking location reads as null.
            get { return GetRefNullableId(PickingStorageLocationIdProperty); }
            set { SetRefNullableId(PickingStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 拣货库位
        /// </summary>		
        public CYVIVO.Warehouses.StorageLocation PickingStorageLocation
        {
            // Reads the entity through the descriptor linked to PickingStorageLocationIdProperty.
            // The entity and PickingStorageLocationId are two views of the same reference.
            get { return GetRefEntity(PickingStorageLocationProperty); }
            set { SetRefEntity(PickingStorageLocationProperty, value); }
        }
        /// <summary>
        /// 拣货LPN
        /// </summary>
        public string PickingLpn
        {
            get { return GetProperty(PickingLpnProperty); }
            set { this.SetProperty(PickingLpnProperty, value); }
        }
        /// <summary>
        /// 拣货批次
        /// </summary>
        public double? PickingLotId
        {
            get { return GetRefNullableId(PickingLotIdProperty); }
            set { SetRefNullableId(PickingLotIdProperty, value); }
        }
        /// <summary>
        /// 拣货批次
        /// </summary>		
        public CYVIVO.Inventory.Commom.Lot PickingLot
        {
            // The lot entity is resolved through PickingLotIdProperty. PickingLotCode further down
            // is a separate string and is not filled from this entity by this class.
            get { return GetRefEntity(PickingLotProperty); }
            set { SetRefEntity(PickingLotProperty, value); }
        }
        /// <summary>
        /// 拣货库存状态
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState? PickingLotLpnOnhandState
        {
            // The stock state is a nullable enum, so a line can carry no state at all, distinct
            // from any OnhandState member.
            get { return GetProperty(PickingLotLpnOnhandStateProperty); }
            set { this.SetProperty(PickingLotLpnOnhandStateProperty, value); }
        }
        /// <summary>
        /// 目标库位
        /// </summary>
        public double? TargetStorageLocationId
        {
            // The target location id is independent of the picking location id. A line can have
            // either, both, or neither set.
            get { return GetRefNullableId(TargetStorageLocationIdProperty); }
            set { SetRefNullableId(TargetStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 目标库位
        /// </summary>		
        public CYVIVO.Warehouses.StorageLocation TargetStorageLocation
        {
            get { return GetRefEntity(TargetStorageLocationProperty); }
            set { SetRefEntity(TargetStorageLocationProperty, value); }
        }
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string TargetLpn
        {
            get { return GetProperty(TargetLpnProperty); }
            set { this.SetProperty(TargetLpnProperty, value); }
        }
        /// <summary>
        /// 目标容器
        /// </summary>
        public double? ContainerId
        {
            // Container id, nullable like every other reference id here.
            get { return GetRefNullableId(ContainerIdProperty); }
            set { SetRefNullableId(ContainerIdProperty, value); }
        }
        /// <summary>
        /// 目标容器
        /// </summary>		
        public CYVIVO.WMS.Containers.Container Container
        {
            // Container entity, read through ContainerProperty and so tied to ContainerId.
            get { return GetRefEntity(ContainerProperty); }
            set { SetRefEntity(ContainerProperty, value); }
        }
        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal? PickingQty
        {
            // PickingQty is nullable, unlike AssignQty, so a null can be told apart from an
            // explicit quantity of zero.
            get { return GetProperty(PickingQtyProperty); }
            set { this.SetProperty(PickingQtyProperty, value); }
        }
        /// <summary>
        /// 是否手工分配
        /// </summary>
        public bool IsManual
        {
            // Plain boolean flag with no default set in this class; any default comes from the
            // descriptor registration.
            get { return this.GetProperty(IsManualProperty); }
            set { this.SetProperty(IsManualProperty, value); }
        }
        /// <summary>
        /// 是否分配确认
        /// </summary>
        public bool IsConfirm
        {
            // IsConfirm sits beside AssignerId and AssignDate, but no code here requires them to
            // be set together. Callers must keep the flag, the person and the time consistent
            // themselves.
            get { return this.GetProperty(IsConfirmProperty); }
            set { this.SetProperty(IsConfirmProperty, value); }
        }
        /// <summary>
        /// 确认分配人
        /// </summary>
        public double? AssignerId
        {
            // Assigner id, nullable so a line without a confirming employee reads as null.
            get { return GetRefNullableId(AssignerIdProperty); }
            set { SetRefNullableId(AssignerIdProperty, value); }
        }
        /// <summary>
        /// 确认分配人
        /// </summary>		
        public CYVIVO.Resources.Employees.Employee Assigner
        {
            get { return GetRefEntity(AssignerProperty); }
            set { SetRefEntity(AssignerProperty, value); }
        }
        /// <summary>
        /// 确认分配时间
        /// </summary>
        public DateTime? AssignDate
        {
            // Confirmation time, nullable and independent of IsConfirm in this class.
            get { return GetProperty(AssignDateProperty); }
            set { this.SetProperty(AssignDateProperty, value); }
        }
        /// <summary>
        /// 是否拣货
        /// </summary>
        public bool IsPicking
        {
            // IsPicking is paired by meaning with PickerId and PickingDate, but the same caveat
            // applies as for IsConfirm: nothing here links them.
            get { return this.GetProperty(IsPickingProperty); }
            set { this.SetProperty(IsPickingProperty, value); }
        }
        /// <summary>
        /// 拣货人
        /// </summary>
        public double? PickerId
        {
            // Picker id, backed by its own descriptor separate from AssignerId even though both
            // refer to Employee.
            get { return GetRefNullableId(PickerIdProperty); }
            set { SetRefNullableId(PickerIdProperty, value); }
        }
        /// <summary>
        /// 拣货人
        /// </summary>		
        public CYVIVO.Resources.Employees.Employee Picker
        {
            get { return GetRefEntity(PickerProperty); }
            set { SetRefEntity(PickerProperty, value); }
        }
        /// <summary>
        /// 拣货时间
        /// </summary>
        public DateTime? PickingDate
        {
            // PickingDate is stored under PackingDateProperty, not under a descriptor named after
            // the property. Any code that reads or sets this value by descriptor must use
            // PackingDateProperty.
            get { return GetProperty(PackingDateProperty); }
            set { this.SetProperty(PackingDateProperty, value); }
        }
        /// <summary>
        /// 拣货批次
        /// </summary>
        public string PickingLotCode
        {
            // Lot code kept as text, labelled the same as PickingLotId. The two are set
            // independently.
            get { return GetProperty(PickingLotCodeProperty); }
            set { this.SetProperty(PickingLotCodeProperty, value); }
        }
        /// <summary>
        /// 拣货库位
        /// </summary>
        public string PickLocationCode
        {
            // Picking location code as text, kept apart from the PickingStorageLocation reference.
            get { return GetProperty(PickLocationCodeProperty); }
            set { this.SetProperty(PickLocationCodeProperty, value); }
        }
        /// <summary>
        /// 目标库位
        /// </summary>
        public string TargetLocCode
        {
            // Target location code as text. It is not derived from TargetStorageLocation here, so
            // both may need setting when a line is filled.
            get { return GetProperty(TargetLocCodeProperty); }
            set { this.SetProperty(TargetLocCodeProperty, value); }
        }
        /// <summary>
        /// 确认分配人
        /// </summary>
        public string AssignerName
        {
            // Assigner name as text, alongside but independent of the Assigner entity.
            get { return GetProperty(AssignerNameProperty); }
            set { this.SetProperty(AssignerNameProperty, value); }
        }
        /// <summary>
        /// 拣货人
        /// </summary>
        public string PickerName
        {
            // Picker name as text, the last of the display strings that shadow a reference with a
            // readable value.
            get { return GetProperty(PickerNameProperty); }
            set { this.SetProperty(PickerNameProperty, value); }
        }
        #endregion

    }

}
