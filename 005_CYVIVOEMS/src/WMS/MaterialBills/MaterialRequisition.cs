/*
 * Defines the material requisition bill as a persisted root entity: document numbers, an ERP sync
 * id, a lifecycle state, who-and-when pairs for applying, approving, receiving and sending, and
 * weak references to a repair, a maintenance plan, source and target warehouses and two other
 * bills. None of the values live in C# fields. Each has a static descriptor registered through
 * P<MaterialBill>, and each accessor reads and writes through the DataEntity base, so the
 * framework holds the state. Detail lines come through a list property with no setter. Four view
 * properties reach warehouse code and name through the warehouse references, and
 * MaterialRequisitionConfig binds the entity to the EMS_MATERIAL_REQUISITION table.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.EMS.WMS.MaterialBills.MachineBills.Configs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.EMS.WMS.MaterialBills
{
    /// <summary>
    /// RootEntity marks the bill as an aggregate root, which owns MaterialBillDetailList.
    /// EntityWithConfig attaches MaterialBillNoConfig. DisplayMember makes MesNo the value shown
    /// when a bill stands for itself in lists or lookups.
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(MaterialBillNoConfig))]
    [Label("领料单")] [DisplayMember("MesNo")]
    public class MaterialBill : DataEntity
    {
        /// <summary>
        /// Because MesNo is the display member, a bill without a MesNo shows no text wherever it is
        /// displayed by that member.
        /// </summary>
        [Label("MES单据号")]
        public static readonly Property<string> MesNoProperty = P<MaterialBill>.Register(e => e.MesNo);
        public string MesNo
        {
            get { return GetProperty(MesNoProperty); }
            set { SetProperty(MesNoProperty, value); }
        }

        [Label("ERP单据号")]
        public static readonly Property<string> ErpNoProperty = P<MaterialBill>.Register(e => e.ErpNo);

        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }

        /// <summary>
        /// The ERP interface id is a nullable double, so a bill that has never been synced keeps
        /// null here rather than zero.
        /// </summary>
        [Label("ERP接口ID")]
        public static readonly Property<double?> ErpSyncIdProperty = P<MaterialBill>.Register(e => e.ErpSyncId);

        public double? ErpSyncId
        {
            get { return GetProperty(ErpSyncIdProperty); }
            set { SetProperty(ErpSyncIdProperty, value); }
        }

        /// <summary>
        /// Unlike the other time fields, NeedTime is a non-nullable DateTime, so it has no null
        /// state to mean "not set".
        /// </summary>
        [Label("需要时间")]
        public static readonly Property<DateTime> NeedTimeProperty = P<MaterialBill>.Register(e => e.NeedTime);
        public DateTime NeedTime
        {
            get { return GetProperty(NeedTimeProperty); }
            set { SetProperty(NeedTimeProperty, value); }
        }


        /// <summary>
        /// References follow a two-part pattern. A RegisterRefId descriptor holds the raw double
        /// id, and a RegisterRef descriptor built on that id descriptor exposes the entity. Both
        /// accessors therefore describe the same link. ReferenceType.Weak is passed for this
        /// reference.
        /// </summary>
        [Label("维修单")]
        public static readonly IRefIdProperty RepairIdProperty = P<MaterialBill>.RegisterRefId<double>(e => e.RepairId, ReferenceType.Weak);

        public double? RepairId
        {
            get
            {
                // GetRefId returns an untyped value, so it is cast to double?; when no id is set
                // the cast of null yields null instead of throwing.
                return (double?) GetRefId(RepairIdProperty);
            }

            set
            {
                SetRefId(RepairIdProperty, value);
            }
        }

        /// <summary>
        /// RegisterRef receives RepairIdProperty, which ties the Repair entity accessor to the
        /// RepairId value above rather than to a separate stored link.
        /// </summary>
        public static readonly RefEntityProperty<Repair> RepairProperty = P<MaterialBill>.RegisterRef(e => e.Repair, RepairIdProperty);

        public Repair Repair
        {
            get
            {
                return GetRefEntity(RepairProperty);
            }
            set
            {
                SetRefEntity(RepairProperty, value);
            }
        }


        /// <summary>
        /// This uses the same id-plus-entity pattern as the repair link. Nothing in this class
        /// requires or forbids a bill to carry both a repair id and a maintenance plan id, or
        /// neither.
        /// </summary>
        [Label("保养单")]
        public static readonly IRefIdProperty MaintainPlanIdProperty = P<MaterialBill>.RegisterRefId<double>(e => e.MaintainPlanId, ReferenceType.Weak);

        public double? MaintainPlanId
        {
            get
            {
                return (double?) GetRefId(MaintainPlanIdProperty);
            }

            set
            {
                SetRefId(MaintainPlanIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<MaintainPlan> MaintainPlanProperty = P<MaterialBill>.RegisterRef(e => e.MaintainPlan, MaintainPlanIdProperty);

        public MaintainPlan MaintainPlan
        {
            get
            {
                return GetRefEntity(MaintainPlanProperty);
            }
            set
            {
                SetRefEntity(MaintainPlanProperty, value);
            }
        }

        /// <summary>
        /// The source and target warehouses are two independent weak references to Warehouse. This
        /// class does not check that they differ or that either is set.
        /// </summary>
        [Label("来源子库存")]
        public static readonly IRefIdProperty SourceWarehouseIdProperty = P<MaterialBill>.RegisterRefId<double>(e => e.SourceWarehouseId, ReferenceType.Weak);

        public double? SourceWarehouseId
        {
            get
            {
                return (double?) GetRefId(SourceWarehouseIdProperty);
            }

            set
            {
                SetRefId(SourceWarehouseIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<Warehouse> SourceWarehouseProperty = P<MaterialBill>.RegisterRef(e => e.SourceWarehouse, SourceWarehouseIdProperty);

        public Warehouse SourceWarehouse
        {
            get
            {
                return GetRefEntity(SourceWarehouseProperty);
            }
            set
            {
                SetRefEntity(SourceWarehouseProperty, value);
            }
        }


        [Label("目标子库存")]
        public static readonly IRefIdProperty TargetWarehouseIdProperty = P<MaterialBill>.RegisterRefId<double>(e => e.TargetWarehouseId, ReferenceType.Weak);

        public double? TargetWarehouseId
        {
            get
            {
                return (double?) GetRefId(TargetWarehouseIdProperty);
            }

            set
            {
                SetRefId(TargetWarehouseIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<Warehouse> TargetWarehouseProperty = P<MaterialBill>.RegisterRef(e => e.TargetWarehouse, TargetWarehouseIdProperty);

        public Warehouse TargetWarehouse
        {
            get
            {
                return GetRefEntity(TargetWarehouseProperty);
            }
            set
            {
                SetRefEntity(TargetWarehouseProperty, value);
            }
        }

        /// <summary>
        /// The state is a non-nullable MaterialBillState, so every bill carries some state value
        /// rather than null.
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<MaterialBillState> MateriaRquisitionStateProperty = P<MaterialBill>.Register(e => e.MateriaRquisitionState);

        public MaterialBillState MateriaRquisitionState
        {
            get { return GetProperty(MateriaRquisitionStateProperty); }
            set { SetProperty(MateriaRquisitionStateProperty, value); }
        }

        /// <summary>
        /// LineCount is a plain stored double. No code here computes it from
        /// MaterialBillDetailList, so keeping it in step with the detail lines is up to callers.
        /// </summary>
        [Label("行数")]
        public static readonly Property<double> LineCountProperty = P<MaterialBill>.Register(e => e.LineCount);

        public double LineCount
        {
            get { return GetProperty(LineCountProperty); }
            set { SetProperty(LineCountProperty, value); }
        }

        /// <summary>
        /// The type pairing crosses over here. MrpSource is typed MaterialBillSource?, while
        /// MesSource below is typed MrpSource?. Pick the enum by the property, not by the name.
        /// </summary>
        [Label("领料来源")]
        public static readonly Property<MaterialBillSource?> MrpSourceProperty = P<MaterialBill>.Register(e => e.MrpSource);
        public MaterialBillSource? MrpSource
        {
            get { return GetProperty(MrpSourceProperty); }
            set { SetProperty(MrpSourceProperty, value); }
        }

        [Label("MES来源")]
        public static readonly Property<MrpSource?> MesSourceProperty = P<MaterialBill>.Register(e => e.MesSource);

        public MrpSource? MesSource
        {
            get { return GetProperty(MesSourceProperty); }
            set { SetProperty(MesSourceProperty, value); }
        }

        [Label("单类型")]
        public static readonly Property<MesMrpType?> MesMrpTypeProperty = P<MaterialBill>.Register(e => e.MesMrpType);
        public MesMrpType? MesMrpType
        {
            get { return GetProperty(MesMrpTypeProperty); }
            set { SetProperty(MesMrpTypeProperty, value); }
        }


        /// <summary>
        /// The descriptor is named CrFileCodeProperty but is registered for the CrFile accessor.
        /// The accessor reads and writes through it under that name.
        /// </summary>
        [Label("CR文件")] public static readonly Property<string> CrFileCodeProperty = P<MaterialBill>.Register(e => e.CrFile);

        public string CrFile
        {
            get { return GetProperty(CrFileCodeProperty); }
            set { SetProperty(CrFileCodeProperty, value); }
        }

        /// <summary>
        /// This follows the same naming as the CR file: SawFileCodeProperty backs the SawFile
        /// accessor.
        /// </summary>
        [Label("锯机文件")] public static readonly Property<string> SawFileCodeProperty = P<MaterialBill>.Register(e => e.SawFile);

        public string SawFile
        {
            get { return GetProperty(SawFileCodeProperty); }
            set { SetProperty(SawFileCodeProperty, value); }
        }

        /// <summary>
        /// ErrMsg is a free-text string with no length or format rule applied in this class.
        /// </summary>
        [Label("错误信息")]
        public static readonly Property<string> ErrMsgProperty = P<MaterialBill>.Register(e => e.ErrMsg);

        public string ErrMsg
        {
            get { return GetProperty(ErrMsgProperty); }
            set { SetProperty(ErrMsgProperty, value); }
        }

        /// <summary>
        /// ProductionTime is a nullable DateTime and stays null until something assigns it.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductionTimeProperty = P<MaterialBill>.Register(e => e.ProductionTime);

        public DateTime? ProductionTime
        {
            get { return GetProperty(ProductionTimeProperty); }
            set { SetProperty(ProductionTimeProperty, value); }
        }

        /// <summary>
        /// Applicant, approver, receiver and sender each pair a string name with a nullable
        /// DateTime. This class does not enforce that a name and its time are set together or in
        /// order.
        /// </summary>
        [Label("申请人")]
        public static readonly Property<string> ApplyByProperty = P<MaterialBill>.Register(e => e.ApplyBy);

        public string ApplyBy
        {
            get { return GetProperty(ApplyByProperty); }
            set { SetProperty(ApplyByProperty, value); }
        }

        [Label("申请时间")]
        public static readonly Property<DateTime?> ApplyTimeProperty = P<MaterialBill>.Register(e => e.ApplyTime);

        public DateTime? ApplyTime
        {
            get { return GetProperty(ApplyTimeProperty); }
            set { SetProperty(ApplyTimeProperty, value); }
        }

        [Label("审批人")]
        public static readonly Property<string> ApprovalByProperty = P<MaterialBill>.Register(e => e.ApprovalBy);

        public string ApprovalBy
        {
            get { return GetProperty(ApprovalByProperty); }
            set { SetProperty(ApprovalByProperty, value); }
        }

        [Label("审批时间")]
        public static readonly Property<DateTime?> ApprovalTimeProperty = P<MaterialBill>.Register(e => e.ApprovalTime);

        public DateTime? ApprovalTime
        {
            get { return GetProperty(ApprovalTimeProperty); }
            set { SetProperty(ApprovalTimeProperty, value); }
        }

        [Label("接单人")]
        public static readonly Property<string> ReceiveByProperty = P<MaterialBill>.Register(e => e.ReceiveBy);

        public string ReceiveBy
        {
            get { return GetProperty(ReceiveByProperty); }
            set { SetProperty(ReceiveByProperty, value); }
        }

        [Label("接单时间")]
        public static readonly Property<DateTime?> ReceiveTimeProperty = P<MaterialBill>.Register(e => e.ReceiveTime);

        public DateTime? ReceiveTime
        {
            get { return GetProperty(ReceiveTimeProperty); }
            set { SetProperty(ReceiveTimeProperty, value); }
        }

        [Label("发料人")]
        public static readonly Property<string> SendByProperty = P<MaterialBill>.Register(e => e.SendBy);

        public string SendBy
        {
            get { return GetProperty(SendByProperty); }
            set { SetProperty(SendByProperty, value); }
        }

        [Label("发料时间")]
        public static readonly Property<DateTime?> SendTimeProperty = P<MaterialBill>.Register(e => e.SendTime);

        public DateTime? SendTime
        {
            get { return GetProperty(SendTimeProperty); }
            set { SetProperty(SendTimeProperty, value); }
        }

        /// <summary>
        /// IsEnable is a nullable YesNo, so it has three states: null, yes and no. Code reading it
        /// must handle null separately from no.
        /// </summary>
        [Label("是否启用")]
        public static readonly Property<YesNo?> IsEnableProperty = P<MaterialBill>.Register(e => e.IsEnable);

        public YesNo? IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }


        /// <summary>
        /// RootMrp is a weak self-reference to another MaterialBill, using the same id-plus-entity
        /// pattern as the other references.
        /// </summary>
        [Label("原领料单")]
        public static readonly IRefIdProperty RootMrpIdProperty = P<MaterialBill>.RegisterRefId<double>(e => e.RootMrpId, ReferenceType.Weak);
        public double? RootMrpId
        {
            get { return (double?)GetRefId(RootMrpIdProperty); }
            set { SetRefId(RootMrpIdProperty, value); }
        }

        /// <summary>
        /// The descriptor is built on RootMrpIdProperty, so RootMrp and RootMrpId always describe
        /// the same link.
        /// </summary>
        public static readonly RefEntityProperty<MaterialBill> RootMrpProperty =
            P<MaterialBill>.RegisterRef(e => e.RootMrp, RootMrpIdProperty);

        public MaterialBill RootMrp
        {
            get { return GetRefEntity(RootMrpProperty); }
            set { SetRefEntity(RootMrpProperty, value); }
        }


        /// <summary>
        /// Mrp is a second, separate self-reference, labelled as the source requisition. It is
        /// stored independently of RootMrp, and no code here keeps the two consistent.
        /// </summary>
        [Label("来源领料单")]
        public static readonly IRefIdProperty MrpIdProperty = P<MaterialBill>.RegisterRefId<double>(e => e.MrpId, ReferenceType.Weak);
        public double? MrpId
        {
            get { return (double?)GetRefId(MrpIdProperty); }
            set { SetRefId(MrpIdProperty, value); }
        }

        public static readonly RefEntityProperty<MaterialBill> MrpProperty =
            P<MaterialBill>.RegisterRef(e => e.Mrp, MrpIdProperty);

        public MaterialBill Mrp
        {
            get { return GetRefEntity(MrpProperty); }
            set { SetRefEntity(MrpProperty, value); }
        }

        /// <summary>
        /// This registers the child collection of MaterialBillDetail entities under this root bill.
        /// </summary>
        public static readonly ListProperty<EntityList<MaterialBillDetail>>
            MaterialBillDetailListProperty =
                P<MaterialBill>.RegisterList(e => e.MaterialBillDetailList);

        /// <summary>
        /// The list is returned through GetLazyList, and there is no setter. Callers add or remove
        /// lines on the returned EntityList rather than replacing it.
        /// </summary>
        public EntityList<MaterialBillDetail> MaterialBillDetailList { get { return GetLazyList(MaterialBillDetailListProperty); } }


        #region //视图属性

        /// <summary>
        /// View properties are registered with RegisterView and a path through a reference.
        /// SourceWarehouseCode follows p.SourceWarehouse.Code, which ties its value to the
        /// warehouse that SourceWarehouseId points at.
        /// </summary>
        [Label("来源子库存编码")]
        public static readonly Property<string> SourceWarehouseCodeProperty = P<MaterialBill>.RegisterView(e => e.SourceWarehouseCode,  p => p.SourceWarehouse.Code);

        public string SourceWarehouseCode
        {
            get { return GetProperty(SourceWarehouseCodeProperty); }
            set { SetProperty(SourceWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// This follows the path p.SourceWarehouse.Name, so it depends on the same
        /// SourceWarehouseId reference as the code above.
        /// </summary>
        [Label("来源子库存名称")]
        public static readonly Property<string> SourceWarehouseNameProperty = P<MaterialBill>.RegisterView(e => e.SourceWarehouseName, p => p.SourceWarehouse.Name);

        public string SourceWarehouseName
        {
            get { return GetProperty(SourceWarehouseNameProperty); }
            set { SetProperty(SourceWarehouseNameProperty, value); }
        }

        /// <summary>
        /// TargetWarehouseCode and TargetWarehouseName mirror the source pair but follow the
        /// TargetWarehouse reference.
        /// </summary>
        [Label("目标子库存编码")]
        public static readonly Property<string> TargetWarehouseCodeProperty = P<MaterialBill>.RegisterView(e => e.TargetWarehouseCode,  p => p.TargetWarehouse.Code);

        public string TargetWarehouseCode
        {
            get { return GetProperty(TargetWarehouseCodeProperty); }
            set { SetProperty(TargetWarehouseCodeProperty, value); }
        }

        [Label("目标子库存名称")]
        public static readonly Property<string> TargetWarehouseNameProperty = P<MaterialBill>.RegisterView(e => e.TargetWarehouseName, p => p.TargetWarehouse.Name);

        public string TargetWarehouseName
        {
            get { return GetProperty(TargetWarehouseNameProperty); }
            set { SetProperty(TargetWarehouseNameProperty, value); }
        }

        #endregion

    }



    /// <summary>
    /// ConfigMeta overrides a hook of EntityConfig&lt;MaterialBill&gt; and holds this entity's
    /// table mapping and options. The class is internal, so it is not reachable outside its
    /// assembly.
    /// </summary>
    internal class MaterialRequisitionConfig : EntityConfig<MaterialBill>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties of MaterialBill to table
            // EMS_MATERIAL_REQUISITION. Adding a new registered property therefore brings it into
            // this mapping without touching this method.
            Meta.MapTable("EMS_MATERIAL_REQUISITION").MapAllProperties();

            // EnablePhantoms is applied to the same Meta that was just mapped to the table.
            Meta.EnablePhantoms();
        }
    }
}
