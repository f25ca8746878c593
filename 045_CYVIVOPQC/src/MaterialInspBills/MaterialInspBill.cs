/*
 * Defines the production raw-material inspection bill as a root entity built from managed
 * properties. It carries header values and references to factory, label, production note, work
 * order, process, machine, work group, warehouse and usage plan. It also holds defect and
 * responsibility text and three lazily loaded child lists for details, re-inspection details and
 * attachments. Each reference is an id property paired with an entity property registered against
 * it, and view properties read one value through a reference. The using aliases settle which
 * WorkOrder, Warehouse, Process, WorkShift and inspection enums are meant where names clash, and
 * the data-authorization attribute ties access to FactoryId through EmployeeEnterprise.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packings;
using CYVIVO.PQC.MaterialInspBills.Enum;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;
using InspectionResult = CYVIVO.Common.InspectionResult;
using InspectionCategory = CYVIVO.PQC.MaterialInspBills.Enum.InspectionCategory;
using InspectionState = CYVIVO.PQC.MaterialInspBills.Enum.InspectionState;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
using WorkShift = CYVIVO.ZENNOTIA.BaseData.Enums.WorkShift;
using Process = CYVIVO.Tech.Processs.Process;
using Warehouse = CYVIVO.Warehouses.Warehouse;

namespace CYVIVO.PQC.MaterialInspBills
{
    /// <summary>
    /// 生产原料检验单
    /// </summary>
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(MaterialInspBillCriteria))]
    [DataAuth.EntityDataAuth(typeof(EmployeeEnterprise), nameof(MaterialInspBill.FactoryId), true)]
    [Label("生产原料检验")]
    [DisplayMember(nameof(No))]
    public class MaterialInspBill : BillBase
    {
        /// <summary>
        /// The base bill's detail list is the inspection detail list only; re-inspection details
        /// and attachments are not part of it.
        /// </summary>
        public override EntityList BillDetails => DetailList;

        /// <summary>
        /// Always 0 for this bill type, whatever the bill holds.
        /// </summary>
        public override double ContextSourceId
        {
            get { return 0; }
        }

        /// <summary>
        /// The data-authorization attribute on the class names FactoryId, so removing or renaming
        /// this property changes how that authorization is applied.
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.FactoryId);
        public double? FactoryId
        {
            get { return GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// Registered against FactoryIdProperty, so the Factory reference and FactoryId describe
        /// the same enterprise. Each reference below repeats this pairing.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<MaterialInspBill>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// Not nullable, so a new bill holds the enum's default value rather than no state. The
        /// enum is the material-inspection one chosen by the alias.
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionState> InspectionStateProperty = P<MaterialInspBill>.Register(e => e.InspectionState);
        public InspectionState InspectionState
        {
            get { return GetProperty(InspectionStateProperty); }
            set { SetProperty(InspectionStateProperty, value); }
        }

        /// <summary>
        /// Nullable: null means no category has been set.
        /// </summary>
        [Label("检验类别")]
        public static readonly Property<InspectionCategory?> InspectionCategoryProperty = P<MaterialInspBill>.Register(e => e.InspectionCategory);
        public InspectionCategory? InspectionCategory
        {
            get { return GetProperty(InspectionCategoryProperty); }
            set { SetProperty(InspectionCategoryProperty, value); }
        }

        /// <summary>
        /// Kept apart from the main inspection result; null until a re-inspection result is set.
        /// </summary>
        [Label("复测结果")]
        public static readonly Property<InspectionResult?> ReInspectionResultProperty = P<MaterialInspBill>.Register(e => e.ReInspectionResult);
        public InspectionResult? ReInspectionResult
        {
            get { return GetProperty(ReInspectionResultProperty); }
            set { SetProperty(ReInspectionResultProperty, value); }
        }

        /// <summary>
        /// Transfer number and line number are plain text, not references, so nothing here checks
        /// them against a transfer record.
        /// </summary>
        [Label("调拨单号")]
        public static readonly Property<string> TransferNoProperty = P<MaterialInspBill>.Register(e => e.TransferNo);
        public string TransferNo
        {
            get { return GetProperty(TransferNoProperty); }
            set { SetProperty(TransferNoProperty, value); }
        }

        [Label("调拨行号")]
        public static readonly Property<string> TransferLineNoProperty = P<MaterialInspBill>.Register(e => e.TransferLineNo);
        public string TransferLineNo
        {
            get { return GetProperty(TransferLineNoProperty); }
            set { SetProperty(TransferLineNoProperty, value); }
        }

        /// <summary>
        /// Optional item-label reference; null when the bill is not tied to a label.
        /// </summary>
        [Label("标签")]
        public static readonly IRefIdProperty ItemLabelIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.ItemLabelId);
        public double? ItemLabelId
        {
            get { return GetRefNullableId(ItemLabelIdProperty); }
            set { SetRefNullableId(ItemLabelIdProperty, value); }
        }

        public static readonly RefEntityProperty<ItemLabel> ItemLabelProperty = P<MaterialInspBill>.RegisterRef(e => e.ItemLabel, ItemLabelIdProperty);
        public ItemLabel ItemLabel
        {
            get { return GetRefEntity(ItemLabelProperty); }
            set { SetRefEntity(ItemLabelProperty, value); }
        }

        /// <summary>
        /// Optional production-note reference, stored as a nullable id.
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.ProductionNoteId);
        public double? ProductionNoteId
        {
            get { return GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<MaterialInspBill>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// WorkOrder here is the MES type selected by the alias, not the QMS type that
        /// FirstInspBillCriteria uses.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<MaterialInspBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Read-only view value taken from WorkOrder.No. It has no setter and shares its label with
        /// WorkOrderIdProperty.
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> WorkOrderNoProperty = P<MaterialInspBill>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// Unlike the other references, ProcessId is a non-nullable double read through GetRefId,
        /// so the bill's process id is never null.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.ProcessId);
        public double ProcessId
        {
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<MaterialInspBill>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Read-only view of Process.Code, with no setter.
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeViewProperty = P<MaterialInspBill>.RegisterView(e => e.ProcessCodeView, p => p.Process.Code);
        public string ProcessCodeView
        {
            get { return GetProperty(ProcessCodeViewProperty); }
        }

        /// <summary>
        /// The machine is an optional WipResource reference.
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty MachineIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.MachineId);
        public double? MachineId
        {
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> MachineProperty = P<MaterialInspBill>.RegisterRef(e => e.Machine, MachineIdProperty);
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// Optional work-group reference.
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.WorkGroupId);
        public double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<MaterialInspBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }

        /// <summary>
        /// Optional warehouse for the transfer, typed by the aliased Warehouses type.
        /// </summary>
        [Label("调拨仓库")]
        public static readonly IRefIdProperty AlloteWarehouseIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.AlloteWarehouseId);
        public double? AlloteWarehouseId
        {
            get { return GetRefNullableId(AlloteWarehouseIdProperty); }
            set { SetRefNullableId(AlloteWarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> AlloteWarehouseProperty = P<MaterialInspBill>.RegisterRef(e => e.AlloteWarehouse, AlloteWarehouseIdProperty);
        public Warehouse AlloteWarehouse
        {
            get { return GetRefEntity(AlloteWarehouseProperty); }
            set { SetRefEntity(AlloteWarehouseProperty, value); }
        }

        /// <summary>
        /// Optional ProductionUsagePlan reference, labelled as the handling plan.
        /// </summary>
        [Label("处理方案")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty = P<MaterialInspBill>.RegisterRefId(e => e.ProductionUsagePlanId);
        public double? ProductionUsagePlanId
        {
            get { return GetRefNullableId(ProductionUsagePlanIdProperty); }
            set { SetRefNullableId(ProductionUsagePlanIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionUsagePlan> ProductionUsagePlanProperty = P<MaterialInspBill>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);
        public ProductionUsagePlan ProductionUsagePlan
        {
            get { return GetRefEntity(ProductionUsagePlanProperty); }
            set { SetRefEntity(ProductionUsagePlanProperty, value); }
        }

        /// <summary>
        /// Nullable shift, typed by the ZENNOTIA base-data enum through the alias.
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> WorkShiftProperty = P<MaterialInspBill>.Register(e => e.WorkShift);
        public WorkShift? WorkShift
        {
            get { return GetProperty(WorkShiftProperty); }
            set { SetProperty(WorkShiftProperty, value); }
        }

        /// <summary>
        /// Model and the batch and roll-count fields that follow are free text, and none of them is
        /// validated here.
        /// </summary>
        [Label("型号")]
        public static readonly Property<string> ModelProperty = P<MaterialInspBill>.Register(e => e.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        [Label("色母批次")]
        public static readonly Property<string> ColorMasterBatchProperty = P<MaterialInspBill>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        [Label("卷号出数")]
        public static readonly Property<string> VolumeNoSortieProperty = P<MaterialInspBill>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// DefectCodes and JoinDefectCodes share one label, and DefectDescription, JoinDefectDesc,
        /// JoinDefectDescription and JoinDisplayDefectDesc share another. Since the labels cannot
        /// tell them apart, go by property name.
        /// </summary>
        [Label("不良代码")]
        public static readonly Property<string> DefectCodesProperty = P<MaterialInspBill>.Register(e => e.DefectCodes);
        public string DefectCodes
        {
            get { return GetProperty(DefectCodesProperty); }
            set { SetProperty(DefectCodesProperty, value); }
        }

        [Label("不良代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<MaterialInspBill>.Register(e => e.JoinDefectCodes);
        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }

        [Label("不良描述")]
        public static readonly Property<string> JoinDefectDescProperty = P<MaterialInspBill>.Register(e => e.JoinDefectDesc);
        public string JoinDefectDesc
        {
            get { return GetProperty(JoinDefectDescProperty); }
            set { SetProperty(JoinDefectDescProperty, value); }
        }

        [Label("不良描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<MaterialInspBill>.Register(e => e.DefectDescription);
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// Joined defect category text; no other property on the bill carries the category.
        /// </summary>
        [Label("不良类别")]
        public static readonly Property<string> JoinDefectCategoryDescProperty = P<MaterialInspBill>.Register(e => e.JoinDefectCategoryDesc);
        public string JoinDefectCategoryDesc
        {
            get { return GetProperty(JoinDefectCategoryDescProperty); }
            set { SetProperty(JoinDefectCategoryDescProperty, value); }
        }

        [Label("不良描述")]
        public static readonly Property<string> JoinDefectDescriptionProperty = P<MaterialInspBill>.Register(e => e.JoinDefectDescription);
        public string JoinDefectDescription
        {
            get { return GetProperty(JoinDefectDescriptionProperty); }
            set { SetProperty(JoinDefectDescriptionProperty, value); }
        }

        [Label("不良描述")]
        public static readonly Property<string> JoinDisplayDefectDescProperty = P<MaterialInspBill>.Register(e => e.JoinDisplayDefectDesc);
        public string JoinDisplayDefectDesc
        {
            get { return GetProperty(JoinDisplayDefectDescProperty); }
            set { SetProperty(JoinDisplayDefectDescProperty, value); }
        }

        /// <summary>
        /// Responsible and JoinResponsible also share a label. Both are plain strings, not employee
        /// references.
        /// </summary>
        [Label("责任人")]
        public static readonly Property<string> ResponsibleProperty = P<MaterialInspBill>.Register(e => e.Responsible);
        public string Responsible
        {
            get { return GetProperty(ResponsibleProperty); }
            set { SetProperty(ResponsibleProperty, value); }
        }

        [Label("责任人")]
        public static readonly Property<string> JoinResponsibleProperty = P<MaterialInspBill>.Register(e => e.JoinResponsible);
        public string JoinResponsible
        {
            get { return GetProperty(JoinResponsibleProperty); }
            set { SetProperty(JoinResponsibleProperty, value); }
        }

        /// <summary>
        /// Report-written flag, stored as the YesNo enum rather than bool.
        /// </summary>
        [Label("已填写报告")]
        public static readonly Property<YesNo> IsWritingReportProperty = P<MaterialInspBill>.Register(e => e.IsWritingReport);
        public YesNo IsWritingReport
        {
            get { return GetProperty(IsWritingReportProperty); }
            set { SetProperty(IsWritingReportProperty, value); }
        }

        /// <summary>
        /// The submitter is a bare nullable id, not a reference property, so no employee entity is
        /// attached for loading.
        /// </summary>
        [Label("提交人")]
        public static readonly Property<double?> SubmitByIdProperty = P<MaterialInspBill>.Register(e => e.SubmitById);
        public double? SubmitById
        {
            get { return GetProperty(SubmitByIdProperty); }
            set { SetProperty(SubmitByIdProperty, value); }
        }

        /// <summary>
        /// Submission time; null when not set.
        /// </summary>
        [Label("提交时间")]
        public static readonly Property<DateTime?> SubmitDateProperty = P<MaterialInspBill>.Register(e => e.SubmitDate);
        public DateTime? SubmitDate
        {
            get { return GetProperty(SubmitDateProperty); }
            set { SetProperty(SubmitDateProperty, value); }
        }

        /// <summary>
        /// Inspection details, loaded lazily on first access; this is the list that BillDetails
        /// exposes.
        /// </summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<MaterialInspBillDetail>> DetailListProperty = P<MaterialInspBill>.RegisterList(e => e.DetailList);
        public EntityList<MaterialInspBillDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }

        /// <summary>
        /// Re-inspection details, loaded lazily and kept separate from DetailList.
        /// </summary>
        [Label("复测明细")]
        public static readonly ListProperty<EntityList<MaterialReInspectDetail>> ReDetailListProperty = P<MaterialInspBill>.RegisterList(e => e.ReDetailList);
        public EntityList<MaterialReInspectDetail> ReDetailList
        {
            get { return GetLazyList(ReDetailListProperty); }
        }

        /// <summary>
        /// Attachments, loaded lazily like the other child lists.
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<MaterialInspBillAttachment>> MaterialInspBillAttachmentListProperty = P<MaterialInspBill>.RegisterList(e => e.MaterialInspBillAttachmentList);
        public EntityList<MaterialInspBillAttachment> MaterialInspBillAttachmentList
        {
            get { return GetLazyList(MaterialInspBillAttachmentListProperty); }
        }
    }
}
