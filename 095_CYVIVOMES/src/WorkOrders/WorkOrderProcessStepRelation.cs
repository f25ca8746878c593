/*
 * Declares a stored entity that links a WorkOrder to a Process and a ProcessStep. It can also link
 * a ProcessSegment, a WipResource, an EquipAccount and an EquipModelParam, and it carries an Order
 * number. Each IRefIdProperty here holds a numeric ID registered with ReferenceType.Normal and is
 * paired with a RefEntityProperty registered against that ID property, so the ID and the entity
 * are two views of one reference. The process, process step and work order IDs are exposed as
 * non-nullable doubles, while the segment, resource, equipment account and equipment parameter IDs
 * are nullable. EquipModelId stands apart as a plain nullable value with no reference pair.
 */
namespace CYVIVO.MES.WorkOrders
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Resources.ProcessSegments;
    using CYVIVO.Tech.ProcessSteps;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.Core.Equipments;
    using CYVIVO.Equipments.EquipModels;
    using CYVIVO.Equipments.EquipAccounts;

    /// <summary>
    /// Persisted through WorkOrderProcessStepRelationConfig, which maps every registered property
    /// below to a column of MES_WO_PRO_STEP_REL. Any property added here with Register or
    /// RegisterRefId is mapped along with the rest.
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("工序工步")]
    public  class WorkOrderProcessStepRelation : DataEntity
    {
        /// <summary>
        /// A required link: the getter casts GetRefId's result to double, so ProcessId can never
        /// read as null. ProcessStepId and WorkOrderId are declared the same way.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkOrderProcessStepRelation>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId
        {
            get => (double)GetRefId(ProcessIdProperty);
            set => SetRefId(ProcessIdProperty, value);
        }

        /// <summary>
        /// Registered against ProcessIdProperty, so Process and ProcessId describe the same
        /// reference. Each later RefEntityProperty is paired with the ID property declared just
        /// above it in the same way.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<WorkOrderProcessStepRelation>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get => GetRefEntity(ProcessProperty);
            set => SetRefEntity(ProcessProperty, value);
        }

        /// <summary>
        /// An optional link read through GetRefNullableId and written through SetRefNullableId, so
        /// ProcessSegmentId is null when no segment is linked.
        /// </summary>
        [Label("工段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<WorkOrderProcessStepRelation>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);
        public double? ProcessSegmentId
        {
            get => (double?)GetRefNullableId(ProcessSegmentIdProperty);
            set => SetRefNullableId(ProcessSegmentIdProperty, value);
        }

        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<WorkOrderProcessStepRelation>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment
        {
            get => GetRefEntity(ProcessSegmentProperty);
            set => SetRefEntity(ProcessSegmentProperty, value);
        }

        [Label("工步")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<WorkOrderProcessStepRelation>.RegisterRefId(e => e.ProcessStepId, ReferenceType.Normal);
        public double ProcessStepId
        {
            get => (double)GetRefId(ProcessStepIdProperty);
            set => SetRefId(ProcessStepIdProperty, value);
        }

        public static readonly RefEntityProperty<ProcessStep> ProcessStepProperty = P<WorkOrderProcessStepRelation>.RegisterRef(e => e.ProcessStep, ProcessStepIdProperty);
        public ProcessStep ProcessStep
        {
            get => GetRefEntity(ProcessStepProperty);
            set => SetRefEntity(ProcessStepProperty, value);
        }

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderProcessStepRelation>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double WorkOrderId
        {
            get => (double)GetRefId(WorkOrderIdProperty);
            set => SetRefId(WorkOrderIdProperty, value);
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderProcessStepRelation>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get => GetRefEntity(WorkOrderProperty);
            set => SetRefEntity(WorkOrderProperty, value);
        }

        /// <summary>
        /// Order is a nullable int and not a reference. Rows without a value hold null, so code
        /// that orders these relations by it has to decide where nulls go.
        /// </summary>
        [Label("顺序")]
        public static readonly Property<int?> OrderProperty = P<WorkOrderProcessStepRelation>.Register(e => e.Order);
        public int? Order
        {
            get => GetProperty(OrderProperty);
            set => SetProperty(OrderProperty, value);
        }

        /// <summary>
        /// ResourceId and EquipAccountId follow the same optional pattern as ProcessSegmentId: each
        /// is a nullable ID paired with its entity property.
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<WorkOrderProcessStepRelation>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        public double? ResourceId
        {
            get => (double?)GetRefNullableId(ResourceIdProperty);
            set => SetRefNullableId(ResourceIdProperty, value);
        }

        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<WorkOrderProcessStepRelation>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get => GetRefEntity(ResourceProperty);
            set => SetRefEntity(ResourceProperty, value);
        }

        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<WorkOrderProcessStepRelation>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double? EquipAccountId
        {
            get => (double?)GetRefNullableId(EquipAccountIdProperty);
            set => SetRefNullableId(EquipAccountIdProperty, value);
        }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<WorkOrderProcessStepRelation>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get => GetRefEntity(EquipAccountProperty);
            set => SetRefEntity(EquipAccountProperty, value);
        }

        /// <summary>
        /// EquipModelId is registered with Register, not RegisterRefId, so it has no entity
        /// property and is stored only as a number.
        /// </summary>
        [Label("设备型号")]
        public static readonly Property<double?> EquipModelIdProperty = P<WorkOrderProcessStepRelation>.Register(e => e.EquipModelId);
        public double? EquipModelId
        {
            get => GetProperty(EquipModelIdProperty);
            set => SetProperty(EquipModelIdProperty, value);
        }

        [Label("设备参数")]
        public static readonly IRefIdProperty EquipModelParamIdProperty = P<WorkOrderProcessStepRelation>.RegisterRefId(e => e.EquipModelParamId, ReferenceType.Normal);
        public double? EquipModelParamId
        {
            get => (double?)GetRefId(EquipModelParamIdProperty);
            set => SetRefId(EquipModelParamIdProperty, value);
        }

        public static readonly RefEntityProperty<EquipModelParam> EquipModelParamProperty = P<WorkOrderProcessStepRelation>.RegisterRef(e => e.EquipModelParam, EquipModelParamIdProperty);
        public EquipModelParam EquipModelParam
        {
            get => GetRefEntity(EquipModelParamProperty);
            set => SetRefEntity(EquipModelParamProperty, value);
        }
    }
}
