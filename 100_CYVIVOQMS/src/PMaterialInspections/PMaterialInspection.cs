/*
 * Records one P-material inspection: its number, material label, adhesive readings and limits,
 * curing answer, first-test and retest verdicts, and links to production, warehouse, product and
 * staff records. Each value lives in a framework property registered once as a static field
 * through P<PMaterialInspection>, and each accessor only forwards to GetProperty/SetProperty or
 * the reference helpers. A link is stored as an id property plus an entity property built on that
 * id. AdhesiveStandard is computed from the two limits by GetAdhesiveStandard, and the view
 * properties at the end read values through linked records instead of storing them.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.MetaModel;
using CYVIVO.Defects;
using CYVIVO.Resources.Employees;
using CYVIVO.Items;
using CYVIVO.Packages.Packings;
using CYVIVO.Warehouses;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using EventMessages = CYVIVO.EventMessages;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.QMS.PMaterialInspections.Enums;
namespace CYVIVO.QMS.PMaterialInspections
{
    /// <summary>
    /// PMaterialInspectionCriteria is named as the type that supplies query conditions for this
    /// entity, and EntityWithConfig binds it to CommonConfigs.NoConfig under the two given
    /// captions.
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(PMaterialInspectionCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig), "P料检验单号配置项", "P料检验单号配置规则")]
    [Label("P料检验")]
    public class PMaterialInspection : DataEntity
    {
        /// <summary>
        /// Every value in this class follows the same pattern: a static registration whose Label
        /// gives the caption, then an instance accessor that reads and writes only through that
        /// registration.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<PMaterialInspection>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("物料标签")]
        public static readonly Property<string> ItemLabelNoProperty = P<PMaterialInspection>.Register(e => e.ItemLabelNo);
        public string ItemLabelNo
        {
            get { return GetProperty(ItemLabelNoProperty); }
            set { SetProperty(ItemLabelNoProperty, value); }
        }

        /// <summary>
        /// The reading is stored as a string. This class never compares it numerically with
        /// AdhesiveLimitMin or AdhesiveLimitMax; the verdict is kept separately in
        /// InspectionResult.
        /// </summary>
        [Label("胶粘度")]
        public static readonly Property<string> AdhesiveValueProperty = P<PMaterialInspection>.Register(e => e.AdhesiveValue);
        public string AdhesiveValue
        {
            get { return GetProperty(AdhesiveValueProperty); }
            set { SetProperty(AdhesiveValueProperty, value); }
        }

        /// <summary>
        /// A nullable YesNo, so null means no answer has been recorded, which is distinct from
        /// either answer.
        /// </summary>
        [Label("固化")]
        public static readonly Property<YesNo?> WeldingProperty = P<PMaterialInspection>.Register(e => e.Welding);
        public YesNo? Welding
        {
            get { return GetProperty(WeldingProperty); }
            set { SetProperty(WeldingProperty, value); }
        }

        /// <summary>
        /// Both adhesive limits are nullable decimals, and either one may be absent.
        /// GetAdhesiveStandard builds its text from whichever limits are present.
        /// </summary>
        [Label("胶粘度上限")]
        public static readonly Property<decimal?> AdhesiveLimitMaxProperty = P<PMaterialInspection>.Register(e => e.AdhesiveLimitMax);
        public decimal? AdhesiveLimitMax
        {
            get { return GetProperty(AdhesiveLimitMaxProperty); }
            set { SetProperty(AdhesiveLimitMaxProperty, value); }
        }

        [Label("胶粘度下限")]
        public static readonly Property<decimal?> AdhesiveLimitMinProperty = P<PMaterialInspection>.Register(e => e.AdhesiveLimitMin);
        public decimal? AdhesiveLimitMin
        {
            get { return GetProperty(AdhesiveLimitMinProperty); }
            set { SetProperty(AdhesiveLimitMinProperty, value); }
        }

        [Label("胶粘度标准")]
        public static readonly Property<string> AdhesiveStandardProperty = P<PMaterialInspection>.RegisterReadOnly(e => e.AdhesiveStandard, p => p.GetAdhesiveStandard());
        public string AdhesiveStandard
        {
            get { return GetProperty(AdhesiveStandardProperty); }
        }

        /// <summary>
        /// Builds range text from the limits. With Min 1.50 and Max 3.00 it gives "≥1.5 ≤3". With
        /// only Min 1.50 it gives "≥1.5", and with only Max 3.00 it gives "≤3". The both-limits
        /// case must be tested first, or a row with both limits would show only the lower bound.
        /// </summary>
        public string GetAdhesiveStandard()
        {
            if (AdhesiveLimitMin.HasValue && AdhesiveLimitMax.HasValue)
                return string.Format("≥{0} ≤{1}",Convert.ToDouble(AdhesiveLimitMin),Convert.ToDouble(AdhesiveLimitMax));
            else if(AdhesiveLimitMin.HasValue)
                return string.Format("≥{0}",Convert.ToDouble(AdhesiveLimitMin));
            else if (AdhesiveLimitMax.HasValue)
                return string.Format("≤{0}",Convert.ToDouble(AdhesiveLimitMax));
            // Returns null rather than an empty string when neither limit is set.
            return null;
        }
        

        /// <summary>
        /// Free text with no MaxLength attribute, unlike the defect fields further down.
        /// </summary>
        [Label("技术要求")]
        public static readonly Property<string> TechnicalRequirementsProperty = P<PMaterialInspection>.Register(e => e.TechnicalRequirements);
        public string TechnicalRequirements
        {
            get { return GetProperty(TechnicalRequirementsProperty); }
            set { SetProperty(TechnicalRequirementsProperty, value); }
        }

        /// <summary>
        /// A nullable enum, so the verdict stays null until one is set.
        /// </summary>
        [Label("判定")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PMaterialInspection>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// The retest values mirror AdhesiveValue, Welding and InspectionResult. They are
        /// independent properties: nothing in this class copies the first-test values into them or
        /// compares the two sets.
        /// </summary>
        [Label("复测胶粘度")]
        public static readonly Property<string> AdhesiveValueReTestProperty = P<PMaterialInspection>.Register(e => e.AdhesiveValueReTest);
        public string AdhesiveValueReTest
        {
            get { return GetProperty(AdhesiveValueReTestProperty); }
            set { SetProperty(AdhesiveValueReTestProperty, value); }
        }

        [Label("复测固化")]
        public static readonly Property<YesNo?> WeldingRetestProperty = P<PMaterialInspection>.Register(e => e.WeldingRetest);
        public YesNo? WeldingRetest
        {
            get { return GetProperty(WeldingRetestProperty); }
            set { SetProperty(WeldingRetestProperty, value); }
        }

        [Label("复测判定")]
        public static readonly Property<InspectionResult?> InspectionResultRetestProperty = P<PMaterialInspection>.Register(e => e.InspectionResultRetest);
        public InspectionResult? InspectionResultRetest
        {
            get { return GetProperty(InspectionResultRetestProperty); }
            set { SetProperty(InspectionResultRetestProperty, value); }
        }

        /// <summary>
        /// The id is registered as double with ReferenceType.Strong. It is exposed as double?
        /// through the nullable helpers, so an unlinked plan reads as null.
        /// </summary>
        [Label("质量状态编码")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.ProductionUsagePlanId, ReferenceType.Strong);
        public double? ProductionUsagePlanId
        {
            get { return (double?)GetRefNullableId(ProductionUsagePlanIdProperty); }
            set { SetRefNullableId(ProductionUsagePlanIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef builds the entity-valued property on ProductionUsagePlanIdProperty, so the
        /// id and the object describe the same link. PlanSolutionType below reads through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionUsagePlan> ProductionUsagePlanProperty = P<PMaterialInspection>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);
        public ProductionUsagePlan ProductionUsagePlan
        {
            get { return GetRefEntity(ProductionUsagePlanProperty); }
            set { SetRefEntity(ProductionUsagePlanProperty, value); }
        }

        /// <summary>
        /// A plain string, not linked to any record.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> BatchNoProperty = P<PMaterialInspection>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// The ProductionNote link feeds four view properties below: ContractNo, ProductionNoteNo,
        /// CustomerName and ProcessName.
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Strong);
        public double? ProductionNoteId
        {
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<PMaterialInspection>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// Uses the same nullable id/entity pair as ProductionUsagePlan, with a Strong reference
        /// type.
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Strong);
        public double? WorkGroupId
        {
            get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<PMaterialInspection>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }

        /// <summary>
        /// Qty is a non-nullable decimal, so an unset quantity reads as 0 rather than null. Read it
        /// together with Unit.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PMaterialInspection>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The unit for Qty, stored as a nullable reference.
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Strong);
        public double? UnitId
        {
            get { return (double?)GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }
        public static readonly RefEntityProperty<Unit> UnitProperty = P<PMaterialInspection>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// A nullable enum, so null means no business type has been chosen.
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<BusinessType?> BusinessTypeProperty = P<PMaterialInspection>.Register(e => e.BusinessType);
        public BusinessType? BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        /// <summary>
        /// InspectionStatus is kept apart from InspectionResult and InspectionResultRetest, and
        /// nothing in this class updates one from another.
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<PMaterialInspection>.Register(e => e.InspectionStatus);
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// The date and the Inspector link are separate properties, and neither one is set from the
        /// other here.
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<PMaterialInspection>.Register(e => e.InspectionDate);
        public DateTime? InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Strong);
        public double? InspectorId
        {
            get { return (double?)GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<PMaterialInspection>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// Submitter and Inspector each reference Employee through their own id, so they can hold
        /// different employees.
        /// </summary>
        [Label("提交人")]
        public static readonly IRefIdProperty SubmitterIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.SubmitterId, ReferenceType.Strong);
        public double? SubmitterId
        {
            get { return (double?)GetRefNullableId(SubmitterIdProperty); }
            set { SetRefNullableId(SubmitterIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> SubmitterProperty = P<PMaterialInspection>.RegisterRef(e => e.Submitter, SubmitterIdProperty);
        public Employee Submitter
        {
            get { return GetRefEntity(SubmitterProperty); }
            set { SetRefEntity(SubmitterProperty, value); }
        }

        /// <summary>
        /// The member name is SumbitDate. Queries and bindings that refer to it by name must use
        /// that exact form.
        /// </summary>
        [Label("提交时间")]
        public static readonly Property<DateTime?> SumbitDateProperty = P<PMaterialInspection>.Register(e => e.SumbitDate);
        public DateTime? SumbitDate
        {
            get { return GetProperty(SumbitDateProperty); }
            set { SetProperty(SumbitDateProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<PMaterialInspection>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// The id is declared as a non-nullable double, read through GetRefId and cast to double,
        /// so this accessor has no null state. ProductId and WorkOrderId have the same shape.
        /// </summary>
        [Label("调拨仓库")]
        public static readonly IRefIdProperty AlloteWarehouseIdProperty = P<PMaterialInspection>.RegisterRefId(e => e.AlloteWarehouseId, ReferenceType.Strong);
        public double AlloteWarehouseId
        {
            get { return (double)GetRefId(AlloteWarehouseIdProperty); }
            set { SetRefId(AlloteWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> AlloteWarehouseProperty = P<PMaterialInspection>.RegisterRef(e => e.AlloteWarehouse, AlloteWarehouseIdProperty);
        public Warehouse AlloteWarehouse
        {
            get { return GetRefEntity(AlloteWarehouseProperty); }
            set { SetRefEntity(AlloteWarehouseProperty, value); }
        }

        /// <summary>
        /// The Product link feeds the ProductCode, ProductName and SilkModel view properties below.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<PMaterialInspection>.RegisterRefId(e => e.ProductId, ReferenceType.Strong);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<PMaterialInspection>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// Unlike the other references in this class, RegisterRefId is called here without a
        /// ReferenceType argument, so it takes whatever default that method applies. WorkOrderNo
        /// reads through this link.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<PMaterialInspection>.RegisterRefId(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<SilkWorkOrder> WorkOrderProperty = P<PMaterialInspection>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public SilkWorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// A plain string, not a reference.
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineCodeProperty = P<PMaterialInspection>.Register(e => e.MachineCode);
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
            set { SetProperty(MachineCodeProperty, value); }
        }

        /// <summary>
        /// The four defect text fields are each capped at 1000 characters through MaxLength.
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(1000)]
        public static readonly Property<string> DefectDescriptionProperty = P<PMaterialInspection>.Register(e => e.DefectDescription);
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }

        [Label("缺陷代码")]
        [MaxLength(1000)]
        public static readonly Property<string> DefectCodesProperty = P<PMaterialInspection>.Register(e => e.DefectCodes);
        public string DefectCodes
        {
            get { return GetProperty(DefectCodesProperty); }
            set { SetProperty(DefectCodesProperty, value); }
        }

        /// <summary>
        /// Shares its caption with DefectCodes, so the two can only be told apart by property name,
        /// not by label.
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(1000)]
        public static readonly Property<string> JoinDefectCodesProperty = P<PMaterialInspection>.Register(e => e.JoinDefectCodes);
        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }

        /// <summary>
        /// The same Label appears on both the static registration and the CLR property below.
        /// </summary>
        [Label("缺陷代码描述")]
        [MaxLength(1000)]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<PMaterialInspection>.Register(e => e.JoinDefectCodeDescriptions);
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }

        [Label("缺陷分类描述")]
        [MaxLength(1000)]
        public static readonly Property<string> JoinCategoryDescriptionsProperty = P<PMaterialInspection>.Register(e => e.JoinCategoryDescriptions);
        public string JoinCategoryDescriptions
        {
            get { return GetProperty(JoinCategoryDescriptionsProperty); }
            set { SetProperty(JoinCategoryDescriptionsProperty, value); }
        }

        /// <summary>
        /// The warehouse used for stock-in, stored separately from AlloteWarehouse, which is
        /// another Warehouse link.
        /// </summary>
        [Label("入库仓库")]
        public static readonly IRefIdProperty InWarehouseIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.InWarehouseId, ReferenceType.Strong);
        public double? InWarehouseId
        {
            get { return (double?)GetRefId(InWarehouseIdProperty); }
            set { SetRefId(InWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> InWarehouseProperty = P<PMaterialInspection>.RegisterRef(e => e.InWarehouse, InWarehouseIdProperty);
        public Warehouse InWarehouse
        {
            get { return GetRefEntity(InWarehouseProperty); }
            set { SetRefEntity(InWarehouseProperty, value); }
        }

        /// <summary>
        /// The location is stored as its own nullable id. Nothing in this class checks that it
        /// belongs to InWarehouse.
        /// </summary>
        [Label("入库库位")]
        public static readonly IRefIdProperty InLocationIdProperty = P<PMaterialInspection>.RegisterRefId<double>(e => e.InLocationId, ReferenceType.Strong);
        public double? InLocationId
        {
            get { return (double?)GetRefNullableId(InLocationIdProperty); }
            set { SetRefNullableId(InLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> InLocationProperty = P<PMaterialInspection>.RegisterRef(e => e.InLocation, InLocationIdProperty);
        public StorageLocation InLocation
        {
            get { return GetRefEntity(InLocationProperty); }
            set { SetRefEntity(InLocationProperty, value); }
        }

        /// <summary>
        /// A string rather than a YesNo like Welding, so it holds whatever text callers store.
        /// </summary>
        [Label("只入库")]
        public static readonly Property<string> OnlyInProperty = P<PMaterialInspection>.Register(e => e.OnlyIn);
        public string OnlyIn
        {
            get { return GetProperty(OnlyInProperty); }
            set { SetProperty(OnlyInProperty, value); }
        }

        /// <summary>
        /// TaskNo and ProjectNo are free strings with no link to other records.
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<PMaterialInspection>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<PMaterialInspection>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// A nullable date, so it stays null until a posting date is set.
        /// </summary>
        [Label("过账日期")]
        public static readonly Property<DateTime?> PostingDateProperty = P<PMaterialInspection>.Register(e => e.PostingDate);
        public DateTime? PostingDate
        {
            get { return GetProperty(PostingDateProperty); }
            set { SetProperty(PostingDateProperty, value); }
        }

        /// <summary>
        /// RegisterView declares a read-only property whose value comes from the path in the second
        /// lambda, here ProductionUsagePlan.PlanSolutionType. It has no setter, so the value
        /// changes only with the linked plan.
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<EventMessages.ZENNOTIAProcessMode?> PlanSolutionTypeProperty = P<PMaterialInspection>.RegisterView(e => e.PlanSolutionType, p => p.ProductionUsagePlan.PlanSolutionType);
        public EventMessages.ZENNOTIAProcessMode? PlanSolutionType
        {
            get { return GetProperty(PlanSolutionTypeProperty); }
        }

        /// <summary>
        /// The view properties in this block depend on the reference properties above. Removing or
        /// renaming one of those references breaks the paths that go through it.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<PMaterialInspection>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
        }

        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<PMaterialInspection>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
        }

        /// <summary>
        /// Reads the number from the linked SilkWorkOrder through WorkOrderProperty.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<PMaterialInspection>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// Reads CustShortName from the production note; no other customer-name field is used.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<PMaterialInspection>.RegisterView(e => e.CustomerName, p => p.ProductionNote.CustShortName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// ProductCode, ProductName and SilkModel all read through the single Product link.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<PMaterialInspection>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }

        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<PMaterialInspection>.RegisterView(e => e.ProductName, p => p.Product.Name);
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// Taken from Product.SpecificationModel.
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<PMaterialInspection>.RegisterView(e => e.SilkModel, p => p.Product.SpecificationModel);
        public string SilkModel
        {
            get { return GetProperty(SilkModelProperty); }
        }

        /// <summary>
        /// This path goes two hops, through ProductionNote and then its Process, so its value
        /// depends on both links.
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<PMaterialInspection>.RegisterView(e => e.ProcessName, p => p.ProductionNote.Process.Name);
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }
    }
}
