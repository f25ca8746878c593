/*
 * Declares every field of TuftReturnBill as a managed property: each static descriptor is
 * registered once per type through P<TuftReturnBill>, and the matching instance accessor reads and
 * writes through GetProperty/SetProperty instead of a backing field. Three registration forms
 * appear. Register is used for plain values. RegisterRefId plus RegisterRef hold a reference as a
 * double? key together with its entity. RegisterView is used for values projected through one of
 * those references. The accessors further down depend on these static fields being initialized,
 * and every view property reads through one of the reference entity properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.Core.Enums;
using CYVIVO.PQC.GrassSilkBills;

namespace CYVIVO.PQC.TuftReturnBills
{
    public partial class TuftReturnBill
    {
        #region 属性

        /// <summary>
        /// Register receives a lambda pointing at the matching accessor further down, which pairs
        /// this static descriptor with that member; renaming one side means updating the other.
        /// Label supplies the caption shown for the field.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<TuftReturnBill>.Register(e => e.No);
        [Label("标签")]
        public static readonly Property<string> LabelProperty = P<TuftReturnBill>.Register(e => e.Label);
        [Label("来源标签")]
        public static readonly Property<string> SourceLabelProperty = P<TuftReturnBill>.Register(e => e.SourceLabel);
        [Label("架次")]
        public static readonly Property<string> SortiesProperty = P<TuftReturnBill>.Register(e => e.Sorties);
        /// <summary>
        /// Enum-typed properties are registered as nullable, so null can be stored as a state
        /// distinct from every member of the enum, including its zero value.
        /// </summary>
        [Label("判定")]
        public static readonly Property<ZENNOTIAInspectionResult?> InspectionResultProperty = P<TuftReturnBill>.Register(e => e.InspectionResult);
        [Label("质量等级")]
        public static readonly Property<QualityLevel?> QualityLevelProperty = P<TuftReturnBill>.Register(e => e.QualityLevel);
        /// <summary>
        /// References come in pairs: RegisterRefId&lt;double&gt; declares the key, and the next
        /// line passes that key descriptor into RegisterRef. Static initializers run in textual
        /// order, so the id field must stay above its entity field; swapping them would hand
        /// RegisterRef a null descriptor.
        /// </summary>
        [Label("质量状态编码")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.ProductionUsagePlanId);
        public static readonly RefEntityProperty<CYVIVO.Packages.Packings.ProductionUsagePlan> ProductionUsagePlanProperty = P<TuftReturnBill>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);
        [Label("色母号")]
        public static readonly Property<string> ColorMasterProperty = P<TuftReturnBill>.Register(e => e.ColorMaster);
        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty = P<TuftReturnBill>.Register(e => e.BatchNo);
        [Label("色母附加值")]
        public static readonly Property<string> ColorMasterAddValProperty = P<TuftReturnBill>.Register(e => e.ColorMasterAddVal);
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.ProductionNoteId);
        public static readonly RefEntityProperty<CYVIVO.MES.ProductionNotes.ProductionNote> ProductionNoteProperty = P<TuftReturnBill>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.ItemId);
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<TuftReturnBill>.RegisterRef(e => e.Item, ItemIdProperty);
        [Label("草丝型号")]
        public static readonly Property<string> ModelProperty = P<TuftReturnBill>.Register(e => e.Model);
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.WipResourceId);
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> WipResourceProperty = P<TuftReturnBill>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.WorkGroupId);
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.WorkGroup> WorkGroupProperty = P<TuftReturnBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        [Label("当前工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.ProcessId);
        public static readonly RefEntityProperty<CYVIVO.QMS.Processes.Process> ProcessProperty = P<TuftReturnBill>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Quantities are Decimal? rather than double, so values such as 0.1 are held exactly in
        /// base ten; VolumesQty below uses the same form.
        /// </summary>
        [Label("数量")]
        public static readonly Property<Decimal?> QtyProperty = P<TuftReturnBill>.Register(e => e.Qty);
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.UnitId);
        public static readonly RefEntityProperty<CYVIVO.Items.Unit> UnitProperty = P<TuftReturnBill>.RegisterRef(e => e.Unit, UnitIdProperty);
        [Label("卷/团数")]
        public static readonly Property<Decimal?> VolumesQtyProperty = P<TuftReturnBill>.Register(e => e.VolumesQty);
        [Label("业务类型")]
        public static readonly Property<BusinessType?> BusinessTypeProperty = P<TuftReturnBill>.Register(e => e.BusinessType);
        /// <summary>
        /// InspectionStatus and the InspectionDate and SumbitDate fields are nullable, so a bill
        /// can exist with no status and neither time recorded.
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<TuftReturnBill>.Register(e => e.InspectionStatus);
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<TuftReturnBill>.Register(e => e.InspectionDate);
        /// <summary>
        /// Inspector and submitter reference Employee through separate id properties, so each is
        /// set independently, both may point to the same employee, and either may be null.
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectionIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.InspectionId);
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> InspectionProperty = P<TuftReturnBill>.RegisterRef(e => e.Inspection, InspectionIdProperty);
        [Label("提交人")]
        public static readonly IRefIdProperty SumbitIdProperty = P<TuftReturnBill>.RegisterRefId<double>(e => e.SumbitId);
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> SumbitProperty = P<TuftReturnBill>.RegisterRef(e => e.Sumbit, SumbitIdProperty);
        [Label("提交时间")]
        public static readonly Property<DateTime?> SumbitDateProperty = P<TuftReturnBill>.Register(e => e.SumbitDate);
        /// <summary>
        /// MaxLength(2000) limits DefectDescription and DefectCodes to 2000 characters; the Join*
        /// text properties below carry no such attribute.
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<TuftReturnBill>.Register(e => e.DefectDescription);
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<TuftReturnBill>.Register(e => e.DefectCodes);
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<TuftReturnBill>.Register(e => e.JoinDefectCodes);
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<TuftReturnBill>.Register(e => e.JoinDefectCodeDescriptions);
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinDefectCategoryDescriptionsProperty = P<TuftReturnBill>.Register(e => e.JoinDefectCategoryDescriptions);
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<TuftReturnBill>.Register(e => e.Remark);
        /// <summary>
        /// RegisterView declares a value taken from a referenced entity rather than stored on the
        /// bill: PlanSolutionType is read as ProductionUsagePlan.PlanSolutionType, and its accessor
        /// declares only a getter.
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> PlanSolutionTypeProperty = P<TuftReturnBill>.RegisterView(e => e.PlanSolutionType, p => p.ProductionUsagePlan.PlanSolutionType);
        /// <summary>
        /// ContractNo and ProductionNoteNo both project through the ProductionNote reference, so
        /// the single ProductionNoteId decides both values.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<TuftReturnBill>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo);
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<TuftReturnBill>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty = P<TuftReturnBill>.RegisterView(e => e.SilkColor, p => p.Item.Color);
        [Label("检验员")]
        public static readonly Property<string> InspectionNameProperty = P<TuftReturnBill>.RegisterView(e => e.InspectionName, p => p.Inspection.Name);
        [Label("工序")]
        public static readonly Property<string> ProcessCodeProperty = P<TuftReturnBill>.RegisterView(e => e.ProcessCode, p => p.Process.Code);
        /// <summary>
        /// WipResourceCode is projected from WipResource.Name, not from a code field, so it shows
        /// whatever Name the referenced WipResource record holds.
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> WipResourceCodeProperty = P<TuftReturnBill>.RegisterView(e => e.WipResourceCode, p => p.WipResource.Name);
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<TuftReturnBill>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// Each accessor passes its static descriptor to the framework, so the instance keeps no
        /// field of its own and all values live in the entity's property store.
        /// </summary>
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }
        public string Label { get => GetProperty(LabelProperty); set => SetProperty(LabelProperty, value); }
        public string SourceLabel { get => GetProperty(SourceLabelProperty); set => SetProperty(SourceLabelProperty, value); }
        public string Sorties { get => GetProperty(SortiesProperty); set => SetProperty(SortiesProperty, value); }
        public ZENNOTIAInspectionResult? InspectionResult { get => GetProperty(InspectionResultProperty); set => SetProperty(InspectionResultProperty, value); }
        public QualityLevel? QualityLevel { get => GetProperty(QualityLevelProperty); set => SetProperty(QualityLevelProperty, value); }
        /// <summary>
        /// The key is cast to double? to match the double type given to RegisterRefId&lt;double&gt;
        /// for ProductionUsagePlanIdProperty; the other Id accessors below follow the same cast.
        /// </summary>
        public double? ProductionUsagePlanId { get => (double?)GetRefNullableId(ProductionUsagePlanIdProperty); set => SetRefNullableId(ProductionUsagePlanIdProperty,value); }
        /// <summary>
        /// GetRefEntity/SetRefEntity work on ProductionUsagePlanProperty, which was bound to
        /// ProductionUsagePlanIdProperty at registration, so this accessor and
        /// ProductionUsagePlanId address the same reference.
        /// </summary>
        public CYVIVO.Packages.Packings.ProductionUsagePlan ProductionUsagePlan { get => GetRefEntity(ProductionUsagePlanProperty); set => SetRefEntity(ProductionUsagePlanProperty,value); }
        public string ColorMaster { get => GetProperty(ColorMasterProperty); set => SetProperty(ColorMasterProperty, value); }
        public string BatchNo { get => GetProperty(BatchNoProperty); set => SetProperty(BatchNoProperty, value); }
        public string ColorMasterAddVal { get => GetProperty(ColorMasterAddValProperty); set => SetProperty(ColorMasterAddValProperty, value); }
        public double? ProductionNoteId { get => (double?)GetRefNullableId(ProductionNoteIdProperty); set => SetRefNullableId(ProductionNoteIdProperty,value); }
        public CYVIVO.MES.ProductionNotes.ProductionNote ProductionNote { get => GetRefEntity(ProductionNoteProperty); set => SetRefEntity(ProductionNoteProperty,value); }
        public double? ItemId { get => (double?)GetRefNullableId(ItemIdProperty); set => SetRefNullableId(ItemIdProperty,value); }
        public CYVIVO.Items.Item Item { get => GetRefEntity(ItemProperty); set => SetRefEntity(ItemProperty,value); }
        public string Model { get => GetProperty(ModelProperty); set => SetProperty(ModelProperty, value); }
        public double? WipResourceId { get => (double?)GetRefNullableId(WipResourceIdProperty); set => SetRefNullableId(WipResourceIdProperty,value); }
        public CYVIVO.Resources.WipResources.WipResource WipResource { get => GetRefEntity(WipResourceProperty); set => SetRefEntity(WipResourceProperty,value); }
        public double? WorkGroupId { get => (double?)GetRefNullableId(WorkGroupIdProperty); set => SetRefNullableId(WorkGroupIdProperty,value); }
        public CYVIVO.Resources.Employees.WorkGroup WorkGroup { get => GetRefEntity(WorkGroupProperty); set => SetRefEntity(WorkGroupProperty,value); }
        public double? ProcessId { get => (double?)GetRefNullableId(ProcessIdProperty); set => SetRefNullableId(ProcessIdProperty,value); }
        public CYVIVO.QMS.Processes.Process Process { get => GetRefEntity(ProcessProperty); set => SetRefEntity(ProcessProperty,value); }
        public Decimal? Qty { get => GetProperty(QtyProperty); set => SetProperty(QtyProperty, value); }
        public double? UnitId { get => (double?)GetRefNullableId(UnitIdProperty); set => SetRefNullableId(UnitIdProperty,value); }
        public CYVIVO.Items.Unit Unit { get => GetRefEntity(UnitProperty); set => SetRefEntity(UnitProperty,value); }
        public Decimal? VolumesQty { get => GetProperty(VolumesQtyProperty); set => SetProperty(VolumesQtyProperty, value); }
        public BusinessType? BusinessType { get => GetProperty(BusinessTypeProperty); set => SetProperty(BusinessTypeProperty, value); }
        public InspectionStatus? InspectionStatus { get => GetProperty(InspectionStatusProperty); set => SetProperty(InspectionStatusProperty, value); }
        public DateTime? InspectionDate { get => GetProperty(InspectionDateProperty); set => SetProperty(InspectionDateProperty, value); }
        public double? InspectionId { get => (double?)GetRefNullableId(InspectionIdProperty); set => SetRefNullableId(InspectionIdProperty,value); }
        public CYVIVO.Resources.Employees.Employee Inspection { get => GetRefEntity(InspectionProperty); set => SetRefEntity(InspectionProperty,value); }
        public double? SumbitId { get => (double?)GetRefNullableId(SumbitIdProperty); set => SetRefNullableId(SumbitIdProperty,value); }
        public CYVIVO.Resources.Employees.Employee Sumbit { get => GetRefEntity(SumbitProperty); set => SetRefEntity(SumbitProperty,value); }
        public DateTime? SumbitDate { get => GetProperty(SumbitDateProperty); set => SetProperty(SumbitDateProperty, value); }
        public string DefectDescription { get => GetProperty(DefectDescriptionProperty); set => SetProperty(DefectDescriptionProperty, value); }
        public string DefectCodes { get => GetProperty(DefectCodesProperty); set => SetProperty(DefectCodesProperty, value); }
        /// <summary>
        /// JoinDefectCodes, JoinDefectCodeDescriptions and JoinDefectCategoryDescriptions are plain
        /// stored strings with setters, not views, so nothing in this class derives them from
        /// DefectCodes.
        /// </summary>
        public string JoinDefectCodes { get => GetProperty(JoinDefectCodesProperty); set => SetProperty(JoinDefectCodesProperty, value); }
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions { get => GetProperty(JoinDefectCodeDescriptionsProperty); set => SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        [Label("缺陷分类描述")]
        public string JoinDefectCategoryDescriptions { get => GetProperty(JoinDefectCategoryDescriptionsProperty); set => SetProperty(JoinDefectCategoryDescriptionsProperty, value); }
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }
        /// <summary>
        /// These view accessors are getter-only and read through their referenced entities;
        /// InspectionName comes from Inspection.Name and ProcessCode from Process.Code.
        /// </summary>
        public ZENNOTIAProcessMode? PlanSolutionType => GetProperty(PlanSolutionTypeProperty);
        public string ContractNo => GetProperty(ContractNoProperty);
        public string ProductionNoteNo => GetProperty(ProductionNoteNoProperty);
        public string SilkColor { get => GetProperty(SilkColorProperty); set => SetProperty(SilkColorProperty, value); }
        public string InspectionName => GetProperty(InspectionNameProperty);
        public string ProcessCode => GetProperty(ProcessCodeProperty);
        public string WipResourceCode => GetProperty(WipResourceCodeProperty);
        /// <summary>
        /// ItemName and SilkColor are both drawn from the single Item reference set by ItemId.
        /// </summary>
        public string ItemName => GetProperty(ItemNameProperty);

        #endregion
    }
}
