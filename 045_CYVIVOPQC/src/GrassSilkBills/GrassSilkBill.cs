/*
 * Models one inspection bill for incoming grass silk as a root entity. Each field is a static
 * descriptor, registered once through P<GrassSilkBill>, paired with an instance accessor that
 * reads and writes through GetProperty/SetProperty or the reference helpers. Plain values such as
 * batch and colour-master text, quantities, nullable enums and dates are held directly. Each
 * related record is a nullable double id property, which RegisterRef ties to an entity property.
 * The view properties at the end read fields of those related records along the path given to
 * RegisterView, so their values depend on the matching reference being set.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.MES;
using CYVIVO.ObjectModel;
using CYVIVO.QMS;
using CYVIVO.Resources;
using CYVIVO.Core;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.QMS.Common;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Packages.Packings;
using CYVIVO.EventMessages;
using CYVIVO.Resources.Employees;
using CYVIVO.QMS.Processes;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.PQC.GrassSilkBills
{
    /// <summary>
    /// RootEntity marks the class as a root entity, GrassSilkBillCriteria is named as its condition
    /// query type, and NoConfig is the configuration type it is tied to. Serializable is the
    /// standard .NET marker; the static descriptors are not instance fields, so only instance state
    /// is affected by it.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(GrassSilkBillCriteria))]
    [EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [Label("草丝入库检验")]
    public class GrassSilkBill : DataEntity
    {
        /// <summary>
        /// The same pattern repeats for every field. A static readonly descriptor is registered
        /// with a lambda naming the instance property, and the accessor below must pass that same
        /// descriptor. Pointing an accessor at a different descriptor would read or write a
        /// different field without any error here.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<GrassSilkBill>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        //标签
        [Label("标签")]
        public static readonly Property<string> LabelProperty = P<GrassSilkBill>.Register(e => e.Label);
        public string Label
        {
            get { return this.GetProperty(LabelProperty); }
            set { this.SetProperty(LabelProperty, value); }
        }
        //架次
        [Label("架次")]
        public static readonly Property<string> SortiesProperty = P<GrassSilkBill>.Register(e => e.Sorties);
        public string Sorties
        {
            get { return this.GetProperty(SortiesProperty); }
            set { this.SetProperty(SortiesProperty, value); }
        }

        /// <summary>
        /// Nullable enum: null means no verdict has been recorded, which is distinct from every
        /// member of the enum.
        /// </summary>
        [Label("判定")]
        public static readonly Property<ZENNOTIAInspectionResult?> InspectionResultProperty = P<GrassSilkBill>.Register(e => e.InspectionResult);
        public ZENNOTIAInspectionResult? InspectionResult
        {
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// Also a nullable enum, so an unset grade stays null rather than falling back to the
        /// enum's first member.
        /// </summary>
        [Label("质量等级")]
        public static readonly Property<QualityLevel?> QualityLevelProperty = P<GrassSilkBill>.Register(e => e.QualityLevel);
        public QualityLevel? QualityLevel
        {
            get { return this.GetProperty(QualityLevelProperty); }
            set { this.SetProperty(QualityLevelProperty, value); }
        }

        /// <summary>
        /// The label speaks of a quality status code, but the stored value is the id of a
        /// ProductionUsagePlan. RegisterRefId&lt;double&gt; declares the id type, while the
        /// accessor exposes double? so that the link can be empty.
        /// </summary>
        [Label("质量状态编码")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.ProductionUsagePlanId);
        public double? ProductionUsagePlanId
        {
            // Cast to double? to match the property type. A null result means no plan is linked.
            get { return (double?)this.GetRefNullableId(ProductionUsagePlanIdProperty); }
            set { this.SetRefNullableId(ProductionUsagePlanIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef is given ProductionUsagePlanIdProperty, which binds this entity property to
        /// that id. PlanSolutionType near the end reads through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionUsagePlan> ProductionUsagePlanProperty = P<GrassSilkBill>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);
        public ProductionUsagePlan ProductionUsagePlan
        {
            get { return this.GetRefEntity(ProductionUsagePlanProperty); }
            set { this.SetRefEntity(ProductionUsagePlanProperty, value); }
        }

        //提仓返检
        [Label("提仓返检质量状态编码")]
        public static readonly IRefIdProperty WarehouseUsagePlanIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.WarehouseUsagePlanId);
        /// <summary>
        /// A second link to the same ProductionUsagePlan type, labelled for the warehouse
        /// re-inspection status. It has its own id property, so one bill can point to two different
        /// plans.
        /// </summary>
        public double? WarehouseUsagePlanId
        {
            get { return (double?)this.GetRefNullableId(WarehouseUsagePlanIdProperty); }
            set { this.SetRefNullableId(WarehouseUsagePlanIdProperty, value); }
        }
        /// <summary>
        /// Bound to WarehouseUsagePlanIdProperty, not ProductionUsagePlanIdProperty.
        /// WarehousePlanCodeView at the end reads Code through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionUsagePlan> WarehouseUsagePlanProperty = P<GrassSilkBill>.RegisterRef(e => e.WarehouseUsagePlan, WarehouseUsagePlanIdProperty);
        public ProductionUsagePlan WarehouseUsagePlan
        {
            get { return this.GetRefEntity(WarehouseUsagePlanProperty); }
            set { this.SetRefEntity(WarehouseUsagePlanProperty, value); }
        }

        //色母号
        [Label("色母号")]
        public static readonly Property<string> ColorMasterProperty = P<GrassSilkBill>.Register(e => e.ColorMaster);
        /// <summary>
        /// Colour master, batch number and colour-master extra value are free strings with no
        /// MaxLength attribute and no links to other records.
        /// </summary>
        public string ColorMaster
        {
            get { return this.GetProperty(ColorMasterProperty); }
            set { this.SetProperty(ColorMasterProperty, value); }
        }

        //生产批次
        [Label("生产批次")]
        public static readonly Property<string> BatchNoProperty = P<GrassSilkBill>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return this.GetProperty(BatchNoProperty); }
            set { this.SetProperty(BatchNoProperty, value); }
        }

        //色母附加值
        [Label("色母附加值")]
        public static readonly Property<string> ColorMasterAddValProperty = P<GrassSilkBill>.Register(e => e.ColorMasterAddVal);
        /// <summary>
        /// Stored as text even though the label names a value, so any numeric meaning is up to
        /// whoever reads it.
        /// </summary>
        public string ColorMasterAddVal
        {
            get { return this.GetProperty(ColorMasterAddValProperty); }
            set { this.SetProperty(ColorMasterAddValProperty, value); }
        }

        //生产通知单
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.ProductionNoteId);
        /// <summary>
        /// ContractNo and ProductionNoteNo below both read through this link. While
        /// ProductionNoteId is null, neither has a production note to read from.
        /// </summary>
        public double? ProductionNoteId
        {
            get { return (double?)this.GetRefNullableId(ProductionNoteIdProperty); }
            set { this.SetRefNullableId(ProductionNoteIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<GrassSilkBill>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return this.GetRefEntity(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }

        //工单
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// WorkOrderNo below reads WorkOrder.No through this link.
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)this.GetRefNullableId(WorkOrderIdProperty); }
            set { this.SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<GrassSilkBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        //物料
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Three views read from the linked Item: SilkColor from Color, ItemName from Name, and
        /// Model from ProductType.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<GrassSilkBill>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        //机台
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.WipResourceId);
        /// <summary>
        /// WipResourceCode below reads WipResource.Name through this link.
        /// </summary>
        public double? WipResourceId
        {
            get { return (double?)this.GetRefNullableId(WipResourceIdProperty); }
            set { this.SetRefNullableId(WipResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<GrassSilkBill>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return this.GetRefEntity(WipResourceProperty); }
            set { this.SetRefEntity(WipResourceProperty, value); }
        }

        //班组
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.WorkGroupId);
        /// <summary>
        /// No view property in this class reads through the WorkGroup link, so the group's own
        /// fields are reached only via the WorkGroup entity property.
        /// </summary>
        public double? WorkGroupId
        {
            get { return (double?)this.GetRefNullableId(WorkGroupIdProperty); }
            set { this.SetRefNullableId(WorkGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<GrassSilkBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return this.GetRefEntity(WorkGroupProperty); }
            set { this.SetRefEntity(WorkGroupProperty, value); }
        }

        //当前工序
        [Label("当前工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// Two views read from the linked Process: PrimaryName from Process.PrimaryName and
        /// ProcessCode from Process.Code.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)this.GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<GrassSilkBill>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }


        //数量
        [Label("数量")]
        public static readonly Property<decimal?> QtyProperty = P<GrassSilkBill>.Register(e => e.Qty);
        /// <summary>
        /// Nullable decimal, so "not entered" (null) is kept apart from an entered zero. The unit
        /// it is counted in is the separate UnitId/Unit link below.
        /// </summary>
        public decimal? Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        //单位
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.UnitId);
        public double? UnitId
        {
            get { return (double?)this.GetRefNullableId(UnitIdProperty); }
            set { this.SetRefNullableId(UnitIdProperty, value); }
        }
        public static readonly RefEntityProperty<Unit> UnitProperty = P<GrassSilkBill>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return this.GetRefEntity(UnitProperty); }
            set { this.SetRefEntity(UnitProperty, value); }
        }
        /// <summary>
        /// A separate roll/ball count that is independent of Qty. Nothing in this class keeps the
        /// two values consistent with each other.
        /// </summary>
        [Label("卷/团数")]
        public static readonly Property<decimal?> VolumesQtyProperty = P<GrassSilkBill>.Register(e => e.VolumesQty);
        public decimal? VolumesQty
        {
            get { return this.GetProperty(VolumesQtyProperty); }
            set { this.SetProperty(VolumesQtyProperty, value); }
        }

        /// <summary>
        /// Business type, inspection status and the date that follows are each nullable and stay
        /// null until a caller assigns them.
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<BusinessType?> BusinessTypeProperty = P<GrassSilkBill>.Register(e => e.BusinessType);
        public BusinessType? BusinessType
        {
            get { return this.GetProperty(BusinessTypeProperty); }
            set { this.SetProperty(BusinessTypeProperty, value); }
        }

        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<GrassSilkBill>.Register(e => e.InspectionStatus);
        public InspectionStatus? InspectionStatus
        {
            get { return this.GetProperty(InspectionStatusProperty); }
            set { this.SetProperty(InspectionStatusProperty, value); }
        }

        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<GrassSilkBill>.Register(e => e.InspectionDate);
        public DateTime? InspectionDate
        {
            get { return this.GetProperty(InspectionDateProperty); }
            set { this.SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// Despite the name, this link points to an Employee, the inspector named by the label, not
        /// to an inspection record. InspectionName below reads that employee's Name.
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectionIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.InspectionId);
        public double? InspectionId
        {
            get { return (double?)this.GetRefNullableId(InspectionIdProperty); }
            set { this.SetRefNullableId(InspectionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> InspectionProperty = P<GrassSilkBill>.RegisterRef(e => e.Inspection, InspectionIdProperty);
        public Employee Inspection
        {
            get { return this.GetRefEntity(InspectionProperty); }
            set { this.SetRefEntity(InspectionProperty, value); }
        }

        //提交人
        [Label("提交人")]
        public static readonly IRefIdProperty SumbitIdProperty = P<GrassSilkBill>.RegisterRefId<double>(e => e.SumbitId);
        /// <summary>
        /// Links the Employee who submitted the bill, and SumbitDate holds the submission time. The
        /// Sumbit spelling is part of the member and descriptor names, so other code must refer to
        /// these members by it.
        /// </summary>
        public double? SumbitId
        {
            get { return (double?)this.GetRefNullableId(SumbitIdProperty); }
            set { this.SetRefNullableId(SumbitIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> SumbitProperty = P<GrassSilkBill>.RegisterRef(e => e.Sumbit, SumbitIdProperty);
        public Employee Sumbit
        {
            get { return this.GetRefEntity(SumbitProperty); }
            set { this.SetRefEntity(SumbitProperty, value); }
        }

        [Label("提交时间")]
        public static readonly Property<DateTime?> SumbitDateProperty = P<GrassSilkBill>.Register(e => e.SumbitDate);
        public DateTime? SumbitDate
        {
            get { return this.GetProperty(SumbitDateProperty); }
            set { this.SetProperty(SumbitDateProperty, value); }
        }

        //缺陷描述
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<GrassSilkBill>.Register(e => e.DefectDescription);
        /// <summary>
        /// MaxLength(2000) caps the free-text defect description at 2000 characters.
        /// </summary>
        public string DefectDescription
        {
            get { return this.GetProperty(DefectDescriptionProperty); }
            set { this.SetProperty(DefectDescriptionProperty, value); }
        }

        //缺陷代码
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<GrassSilkBill>.Register(e => e.DefectCodes);
        /// <summary>
        /// A single string capped at 2000 characters by MaxLength. Its internal format is not
        /// defined in this class.
        /// </summary>
        public string DefectCodes
        {
            get { return this.GetProperty(DefectCodesProperty); }
            set { this.SetProperty(DefectCodesProperty, value); }
        }

        /// <summary>
        /// Shares the label used by DefectCodes but is a separate stored field, registered without
        /// a MaxLength attribute.
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<GrassSilkBill>.Register(e => e.JoinDefectCodes);
        public string JoinDefectCodes
        {
            get { return this.GetProperty(JoinDefectCodesProperty); }
            set { this.SetProperty(JoinDefectCodesProperty, value); }
        }

        //缺陷代码描述
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<GrassSilkBill>.Register(e => e.JoinDefectCodeDescriptions);
        /// <summary>
        /// The label sits on the instance property as well as on the descriptor. Only this property
        /// and JoinDefectCategoryDescriptions carry it on both; the others label only the
        /// descriptor.
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get { return this.GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { this.SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }

        //缺陷分类描述
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinDefectCategoryDescriptionsProperty = P<GrassSilkBill>.Register(e => e.JoinDefectCategoryDescriptions);
        /// <summary>
        /// Like JoinDefectCodeDescriptions, this is a plain string whose content comes entirely
        /// from whoever assigns it.
        /// </summary>
        [Label("缺陷分类描述")]
        public string JoinDefectCategoryDescriptions
        {
            get { return this.GetProperty(JoinDefectCategoryDescriptionsProperty); }
            set { this.SetProperty(JoinDefectCategoryDescriptionsProperty, value); }
        }


        //备注
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<GrassSilkBill>.Register(e => e.Remark);
        /// <summary>
        /// Same accessor pattern as the other fields, written on one line.
        /// </summary>
        public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }

        /// <summary>
        /// RegisterView derives this value from the path ProductionUsagePlan.PlanSolutionType. It
        /// follows ProductionUsagePlan only, never WarehouseUsagePlan, so the solution type of the
        /// warehouse re-inspection plan is not exposed here.
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> PlanSolutionTypeProperty = P<GrassSilkBill>.RegisterView(e => e.PlanSolutionType,
            p => p.ProductionUsagePlan.PlanSolutionType);
        /// <summary>
        /// Only a getter is declared, so the value cannot be assigned through this property. To
        /// change it, change the linked ProductionUsagePlan.
        /// </summary>
        public ZENNOTIAProcessMode? PlanSolutionType
        {
            get { return GetProperty(PlanSolutionTypeProperty); }
        }

        /// <summary>
        /// Reads ProductionNote.ContractNo, so it depends on the ProductionNote link set above.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<GrassSilkBill>.RegisterView(e => e.ContractNo,
            p => p.ProductionNote.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
        }

        /// <summary>
        /// Reads Process.PrimaryName, alongside ProcessCode, which reads Process.Code from the same
        /// link.
        /// </summary>
        [Label("工序名字标识")]
        public static readonly Property<string> PrimaryNameProperty = P<GrassSilkBill>.RegisterView(e => e.PrimaryName,
            p => p.Process.PrimaryName);
        public string PrimaryName
        {
            get { return GetProperty(PrimaryNameProperty); }
        }

        /// <summary>
        /// Reads the linked ProductionNote's No, which is separate from this bill's own No field.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<GrassSilkBill>.RegisterView(e => e.ProductionNoteNo,
            p => p.ProductionNote.No);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
        }

        /// <summary>
        /// Reads the linked WorkOrder's No, which is separate from this bill's own No field.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<GrassSilkBill>.RegisterView(e => e.WorkOrderNo,
            p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// Reads Item.Color through the view path. Unlike the other views in this class, it also
        /// declares a setter that calls SetProperty.
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty = P<GrassSilkBill>.RegisterView(e => e.SilkColor,
            p => p.Item.Color);
        public string SilkColor
        {
            get { return GetProperty(SilkColorProperty); }
            set { SetProperty(SilkColorProperty, value); }
        }

        /// <summary>
        /// Reads the Name of the Employee in the Inspection link.
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> InspectionNameProperty = P<GrassSilkBill>.RegisterView(e => e.InspectionName,
            p => p.Inspection.Name);
        public string InspectionName
        {
            get { return GetProperty(InspectionNameProperty); }
        }

        /// <summary>
        /// Reads Process.Code, the same link that PrimaryName uses.
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessCodeProperty = P<GrassSilkBill>.RegisterView(e => e.ProcessCode,
            p => p.Process.Code);
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
        }

        /// <summary>
        /// Although the member is named WipResourceCode, the path reads WipResource.Name, so the
        /// value is the machine's name.
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> WipResourceCodeProperty = P<GrassSilkBill>.RegisterView(e => e.WipResourceCode,
            p => p.WipResource.Name);
        public string WipResourceCode
        {
            get { return GetProperty(WipResourceCodeProperty); }
        }

        /// <summary>
        /// Reads Item.Name from the same Item link as SilkColor and Model.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<GrassSilkBill>.RegisterView(e => e.ItemName,
            p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Despite the name Model, the path reads Item.ProductType.
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> ModelProperty = P<GrassSilkBill>.RegisterView(e => e.Model,
            p => p.Item.ProductType);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        /// <summary>
        /// Reads WarehouseUsagePlan.Code, the only view that follows the warehouse re-inspection
        /// link rather than ProductionUsagePlan.
        /// </summary>
        [Label("提仓返检质量状态编码")]
        public static readonly Property<string> WarehousePlanCodeViewProperty = P<GrassSilkBill>.RegisterView(e => e.WarehousePlanCodeView, p => p.WarehouseUsagePlan.Code);
        public string WarehousePlanCodeView
        {
            get { return this.GetProperty(WarehousePlanCodeViewProperty); }
        }
    }
}
