/*
 * Declares the MES work order, which extends the core work order with child lists, a routing
 * version reference, ERP and notice types, a data source, a label print template reference and
 * fields for repair lineage. Other partial parts of the class add kit type, ERP state, layout,
 * old-barcode and batch number fields. Each child list is read-only and reached through
 * GetLazyList. WorkOrderConfig maps all of it to table WO, leaving two properties without a
 * column.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 生产工单（MES），表 WO：在工单数据上加 MES 的工单BOM明细与类型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单")]
    [DisplayMember(nameof(No))]
    [ConditionQueryType(typeof(WorkOrderCriteria))]
    public partial class WorkOrder : CYVIVO.Core.WorkOrders.WorkOrder
    {
        #region 明细

        /// <summary>
        /// 工单BOM
        /// </summary>
        [NonSerialized]
        public static readonly new ListProperty<EntityList<WorkOrderBom>> BomListProperty = P<WorkOrder>.RegisterList(e => e.BomList);
        /// <summary>
        /// The new keyword hides the base class's BomList and BomListProperty; code holding the
        /// order as the core WorkOrder type still reaches the base members, not these.
        /// </summary>
        public new EntityList<WorkOrderBom> BomList
        {
            // No setter: the list is obtained through GetLazyList and changed by editing its
            // items, never by assigning another list; the other child lists below work the same
            // way.
            get { return GetLazyList(BomListProperty); }
        }

        /// <summary>
        /// 工序BOM
        /// </summary>
        [NonSerialized]
        public static readonly ListProperty<EntityList<WorkOrderProcessBom>> ProcessBomListProperty = P<WorkOrder>.RegisterList(e => e.ProcessBomList);
        public EntityList<WorkOrderProcessBom> ProcessBomList
        {
            get { return GetLazyList(ProcessBomListProperty); }
        }

        /// <summary>
        /// 包装规则明细
        /// </summary>
        [NonSerialized]
        public static readonly ListProperty<EntityList<WorkOrderPackageRuleDetail>> PackageRuleDetailListProperty = P<WorkOrder>.RegisterList(e => e.PackageRuleDetailList);
        public EntityList<WorkOrderPackageRuleDetail> PackageRuleDetailList
        {
            get { return GetLazyList(PackageRuleDetailListProperty); }
        }

        /// <summary>
        /// 工艺路线工序清单
        /// </summary>
        [NonSerialized]
        public static readonly ListProperty<EntityList<WorkOrderRoutingProcess>> RoutingProcessListProperty = P<WorkOrder>.RegisterList(e => e.RoutingProcessList);
        public EntityList<WorkOrderRoutingProcess> RoutingProcessList
        {
            get { return GetLazyList(RoutingProcessListProperty); }
        }

        /// <summary>
        /// SAP工单工艺路线
        /// </summary>
        [NonSerialized]
        public static readonly ListProperty<EntityList<_Routing_.SapWorkOrdersRouting>> SapRoutingListProperty = P<WorkOrder>.RegisterList(e => e.SapRoutingList);
        public EntityList<_Routing_.SapWorkOrdersRouting> SapRoutingList
        {
            get { return GetLazyList(SapRoutingListProperty); }
        }
        #endregion

        #region 工艺路线

        /// <summary>
        /// 工艺路线版本（VersionId 见工单数据）
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Routings.RoutingVersion> VersionProperty = P<WorkOrder>.RegisterRef(e => e.Version, VersionIdProperty);
        /// <summary>
        /// Registered over VersionIdProperty, which this part of the class does not declare, so
        /// Version is the entity side of the existing VersionId link.
        /// </summary>
        public CYVIVO.Tech.Routings.RoutingVersion Version
        {
            get { return GetRefEntity(VersionProperty); }
            set { SetRefEntity(VersionProperty, value); }
        }

        #endregion

        #region 类型

        /// <summary>
        /// 工单类型(ERP)
        /// </summary>
        [Label("工单类型(ERP)")]
        public static readonly Property<WorkOrderTypeEnum?> WorkOrderTypeEnumProperty = P<WorkOrder>.Register(e => e.WorkOrderTypeEnum);
        public WorkOrderTypeEnum? WorkOrderTypeEnum
        {
            get { return this.GetProperty(WorkOrderTypeEnumProperty); }
            set { this.SetProperty(WorkOrderTypeEnumProperty, value); }
        }

        /// <summary>
        /// 通知单类型
        /// </summary>
        [Label("通知单类型")]
        public static readonly Property<WorkOrderNoteType?> NoteTypeProperty = P<WorkOrder>.Register(e => e.NoteType);
        public WorkOrderNoteType? NoteType
        {
            get { return this.GetProperty(NoteTypeProperty); }
            set { this.SetProperty(NoteTypeProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceProperty = P<WorkOrder>.Register(e => e.Source);
        /// <summary>
        /// Non-nullable, so an unset source is default(SourceType), Default (0); SourceType.Local
        /// has the same value as Create (1), so Local and Create cannot be told apart once stored.
        /// </summary>
        public SourceType Source
        {
            get { return this.GetProperty(SourceProperty); }
            set { this.SetProperty(SourceProperty, value); }
        }

        /// <summary>
        /// 合同号（即销售订单号）
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<WorkOrder>.RegisterReadOnly(e => e.ContractNo, p => p.SaleOrderNo, SaleOrderNoProperty);
        /// <summary>
        /// Read-only value computed from SaleOrderNo, with SaleOrderNoProperty passed as the
        /// property it depends on; setting SaleOrderNo to SO1 makes ContractNo read SO1, and it has
        /// no setter of its own.
        /// </summary>
        public string ContractNo
        {
            get { return this.GetProperty(ContractNoProperty); }
        }

        #endregion

        #region 标签打印模板

        /// <summary>
        /// 标签打印模板Id
        /// </summary>
        public static readonly IRefIdProperty TemplateIdProperty = P<WorkOrder>.RegisterRefId(e => e.TemplateId, ReferenceType.Normal);
        public double? TemplateId
        {
            // Read through the nullable id accessor, so an order with no template gives null.
            get { return this.GetRefNullableId(TemplateIdProperty); }
            set { this.SetRefId(TemplateIdProperty, value); }
        }

        /// <summary>
        /// 标签打印模板
        /// </summary>
        [Label("标签打印模板")]
        public static readonly RefEntityProperty<CYVIVO.Core.Items.LabelPrintTemplate> TemplateProperty = P<WorkOrder>.RegisterRef(e => e.Template, TemplateIdProperty);
        /// <summary>
        /// WOLabelPrintDetailProperty.LabelPrintTemProperty is this same property object, so both
        /// names read and write one template link.
        /// </summary>
        public CYVIVO.Core.Items.LabelPrintTemplate Template
        {
            get { return this.GetRefEntity(TemplateProperty); }
            set { this.SetRefEntity(TemplateProperty, value); }
        }

        #endregion

        #region 返修

        /// <summary>
        /// 层级（返修工单比来源工单低一级）
        /// </summary>
        [Label("层级")]
        public static readonly Property<int> LevelProperty = P<WorkOrder>.Register(e => e.Level);
        /// <summary>
        /// Level and ParentId are separate stored values; nothing in this class derives one from
        /// the other, so code creating a repair order must set both.
        /// </summary>
        public int Level
        {
            get { return this.GetProperty(LevelProperty); }
            set { this.SetProperty(LevelProperty, value); }
        }

        /// <summary>
        /// 来源工单Id
        /// </summary>
        [Label("来源工单")]
        public static readonly Property<double?> ParentIdProperty = P<WorkOrder>.Register(e => e.ParentId);
        /// <summary>
        /// A plain nullable number rather than a ref-id property, so no WorkOrder entity property
        /// is paired with it.
        /// </summary>
        public double? ParentId
        {
            get { return this.GetProperty(ParentIdProperty); }
            set { this.SetProperty(ParentIdProperty, value); }
        }

        /// <summary>
        /// 是否扣减
        /// </summary>
        [Label("是否扣减")]
        public static readonly Property<bool> IsDeductProperty = P<WorkOrder>.Register(e => e.IsDeduct);
        public bool IsDeduct
        {
            get { return this.GetProperty(IsDeductProperty); }
            set { this.SetProperty(IsDeductProperty, value); }
        }

        /// <summary>
        /// 返修扫描方式
        /// </summary>
        [Label("返修扫描方式")]
        public static readonly Property<EvtatroRepairScanMode?> RepairScanModeProperty = P<WorkOrder>.Register(e => e.RepairScanMode);
        public EvtatroRepairScanMode? RepairScanMode
        {
            get { return this.GetProperty(RepairScanModeProperty); }
            set { this.SetProperty(RepairScanModeProperty, value); }
        }

        /// <summary>
        /// 来源任务单Id
        /// </summary>
        [Label("来源任务单")]
        public static readonly Property<double?> SourceDispatchTaskIdProperty = P<WorkOrder>.Register(e => e.SourceDispatchTaskId);
        /// <summary>
        /// Also a plain nullable number, with no entity property paired with it.
        /// </summary>
        public double? SourceDispatchTaskId
        {
            get { return this.GetProperty(SourceDispatchTaskIdProperty); }
            set { this.SetProperty(SourceDispatchTaskIdProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// MES 工单映射到表 WO
    /// </summary>
    internal class WorkOrderConfig : EntityConfig<WorkOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property; the two DontMapColumn calls must
            // come after it to take those properties back out of the column list.
            Meta.MapTable("WO").MapAllProperties();
            // These two properties have no column in WO, so their values are not saved with the
            // order.
            Meta.Property(WorkOrder.IsReGenerateTaskProperty).DontMapColumn();
            Meta.Property(WorkOrder.IsNotTriggerSumbitProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
