/*
 * Holds the filter values for a query over lawn production notices as one serializable criteria
 * object, with no logic of its own. Each filter is a pair: a static descriptor registered through
 * P<LawnProdNoteCriteria> and an instance wrapper whose getter and setter go through the inherited
 * GetProperty and SetProperty. Values therefore live in the base class's property store, keyed by
 * the descriptor, and not in fields. Machine and CreateBy are each registered as a nullable id
 * property plus a reference property bound to that id. Most enum and flag filters are nullable, so
 * a criteria object can leave them unset.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.EMS;
using CYVIVO.Items.Items.Enums;
using CYVIVO.LES;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// Marked serializable and as a query entity, and the label is the criteria's display name. A
    /// new filter needs both a static descriptor registered with a lambda that names its wrapper
    /// and a wrapper that passes that same descriptor to GetProperty and SetProperty.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [LabelAttribute("草坪生产通知单查询实体")]
    public class LawnProdNoteCriteria : Criteria
    {
        // IsLawnShopProdNote
        [LabelAttribute("是“生产通知单-草坪”")]
        public static readonly Property<bool> IsLawnShopProdNoteProperty =
            P<LawnProdNoteCriteria>.Register(e => e.IsLawnShopProdNote);
        /// <summary>
        /// A plain bool, unlike the nullable flags below, so it starts as false and cannot hold an
        /// unset value. Every criteria object carries a definite true or false here.
        /// </summary>
        public bool IsLawnShopProdNote
        {
            // There is no backing field: the value is read from the inherited store under
            // IsLawnShopProdNoteProperty. The wrapper and its descriptor must stay paired one to
            // one, or reads and writes land on another filter's entry.
            get { return GetProperty(IsLawnShopProdNoteProperty); }
            set { SetProperty(IsLawnShopProdNoteProperty, value); }
        }

        //LawnTechConfirm
        [LabelAttribute("草坪工艺审核")]
        public static readonly Property<ConfirmState?> LawnTechConfirmProperty =
            P<LawnProdNoteCriteria>.Register(e => e.LawnTechConfirm);
        /// <summary>
        /// A nullable ConfirmState, so null is a value distinct from every ConfirmState member and
        /// the filter can be left empty.
        /// </summary>
        public ConfirmState? LawnTechConfirm
        {
            get { return GetProperty(LawnTechConfirmProperty); }
            set { SetProperty(LawnTechConfirmProperty, value); }
        }

        //FlatBatchConfirm
        [LabelAttribute("直丝批次确认")]
        public static readonly Property<ConfirmState?> FlatBatchConfirmProperty =
            P<LawnProdNoteCriteria>.Register(e => e.FlatBatchConfirm);
        /// <summary>
        /// Same shape as LawnTechConfirm, kept as a separate entry so flat and curved batch
        /// confirmation can be set independently.
        /// </summary>
        public ConfirmState? FlatBatchConfirm
        {
            get { return GetProperty(FlatBatchConfirmProperty); }
            set { SetProperty(FlatBatchConfirmProperty, value); }
        }

        //CurveBatchConfirm
        [LabelAttribute("曲丝批次确认")]
        public static readonly Property<ConfirmState?> CurveBatchConfirmProperty =
            P<LawnProdNoteCriteria>.Register(e => e.CurveBatchConfirm);
        /// <summary>
        /// Independent of FlatBatchConfirm; setting one does not touch the other's entry in the
        /// store.
        /// </summary>
        public ConfirmState? CurveBatchConfirm
        {
            get { return GetProperty(CurveBatchConfirmProperty); }
            set { SetProperty(CurveBatchConfirmProperty, value); }
        }

        // No 查询条件
        [LabelAttribute("通知单号")]
        public static readonly Property<string> NoProperty =
            P<LawnProdNoteCriteria>.Register(e => e.No);

        /// <summary>
        /// A free-text notice number; as a string it may be null or empty, and nothing here trims
        /// or validates it.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        // ContractNo 查询条件
        [LabelAttribute("合同号")]
        public static readonly Property<string> ContractNoProperty =
            P<LawnProdNoteCriteria>.Register(e => e.ContractNo);

        /// <summary>
        /// Contract number as free text, with no format check in this class.
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        // State 查询条件
        [LabelAttribute("状态")]
        public static readonly Property<ProdNoteState?> StateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.State);

        /// <summary>
        /// The typed notice state. StateText below carries the same display label but holds a
        /// string, so the two are separate entries and setting one leaves the other unchanged.
        /// </summary>
        public ProdNoteState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        // NoteState 查询条件
        [LabelAttribute("通知单状态")]
        public static readonly Property<string> NoteStateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.NoteState);

        /// <summary>
        /// Notice state as a string, a separate entry from both the State enum and StateText.
        /// </summary>
        public string NoteState
        {
            get { return GetProperty(NoteStateProperty); }
            set { SetProperty(NoteStateProperty, value); }
        }

        // StateText 查询条件
        [LabelAttribute("状态")]
        // ReSharper disable once InconsistentNaming
        public static readonly Property<string> StateTextProperty =
            P<LawnProdNoteCriteria>.Register(e => e.StateText);

        /// <summary>
        /// Shares the label of State but is a distinct string entry, so a form may show two fields
        /// with the same caption.
        /// </summary>
        public string StateText
        {
            get { return GetProperty(StateTextProperty); }
            set { SetProperty(StateTextProperty, value); }
        }

        // ScheduleState 查询条件
        [LabelAttribute("排产状态")]
        public static readonly Property<ScheduleState?> ScheduleStateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.ScheduleState);

        /// <summary>
        /// Nullable, so scheduling state can be left unset alongside the other state filters.
        /// </summary>
        public ScheduleState? ScheduleState
        {
            get { return GetProperty(ScheduleStateProperty); }
            set { SetProperty(ScheduleStateProperty, value); }
        }

        // CustShortName 查询条件
        [LabelAttribute("客户简称")]
        public static readonly Property<string> CustShortNameProperty =
            P<LawnProdNoteCriteria>.Register(e => e.CustShortName);

        /// <summary>
        /// Customer short name as free text.
        /// </summary>
        public string CustShortName
        {
            get { return GetProperty(CustShortNameProperty); }
            set { SetProperty(CustShortNameProperty, value); }
        }

        // DeliveryDate 查询条件
        [LabelAttribute("交货日期")]
        public static readonly Property<DateRange> DeliveryDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.DeliveryDate);

        /// <summary>
        /// A DateRange registered without the DateTimePart.Date metadata that PlanBeginDate,
        /// PlanEndDate, SigningTime, ResignDate, CreateDate and UpdateDate use. ReleaseDate and
        /// AuditFinishDate are registered the same way as this one.
        /// </summary>
        public DateRange DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        // MachineId 查询条件
        [LabelAttribute("机台号")]
        public static readonly IRefIdProperty MachineIdProperty =
            P<LawnProdNoteCriteria>.RegisterRefId(e => e.MachineId, ReferenceType.Association);

        /// <summary>
        /// The machine key is stored as a nullable double. Its descriptor is registered by
        /// RegisterRefId with ReferenceType.Association, and MachineProperty below is bound to it.
        /// </summary>
        public double? MachineId
        {
            // GetRefNullableId returns an untyped value, so it is cast to double? here. The cast
            // requires the stored id to be a double or null.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        // Machine 查询条件
        [LabelAttribute("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty =
            P<LawnProdNoteCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// Registered by RegisterRef against MachineIdProperty, so the reference and its id share
        /// one association rather than two independent entries. It also carries the same label as
        /// MachineId.
        /// </summary>
        public WipResource Machine
        {
            // Reads the referenced WipResource through the reference descriptor, whose id side is
            // MachineId.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        //PlanBeginDate 查询条件
        [LabelAttribute("开始日期")]
        public static readonly Property<DateRange> PlanBeginDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.PlanBeginDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// Registered with DateTimePart set to Date, the same metadata that PlanEndDate uses.
        /// </summary>
        public DateRange PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
            set { SetProperty(PlanBeginDateProperty, value); }
        }

        //PlanEndDate 查询条件
        [LabelAttribute("完成日期")]
        public static readonly Property<DateRange> PlanEndDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.PlanEndDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// Same date-only metadata as PlanBeginDate, and a separate range, so start and finish
        /// dates are filtered independently.
        /// </summary>
        public DateRange PlanEndDate
        {
            get { return GetProperty(PlanEndDateProperty); }
            set { SetProperty(PlanEndDateProperty, value); }
        }

        //NoteType 查询条件
        [LabelAttribute("通知单类型")]
        public static readonly Property<ProdNoteType?> NoteTypeProperty =
            P<LawnProdNoteCriteria>.Register(e => e.NoteType);

        /// <summary>
        /// Nullable notice type from the production-notes enums, so it may be left unset.
        /// </summary>
        public ProdNoteType? NoteType
        {
            get { return GetProperty(NoteTypeProperty); }
            set { SetProperty(NoteTypeProperty, value); }
        }

        // Process 查询条件
        [LabelAttribute("工序")]
        public static readonly Property<ProcessNameEnum?> ProcessProperty =
            P<LawnProdNoteCriteria>.Register(e => e.Process);

        /// <summary>
        /// Process name enum from the core process enums, nullable like the other enum filters.
        /// </summary>
        public ProcessNameEnum? Process
        {
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// Work order number as a plain string, with no registration metadata.
        /// </summary>
        [LabelAttribute("工单号")]
        public static readonly Property<string> WorkOrderNoProperty =
            P<LawnProdNoteCriteria>.Register(e => e.WorkOrderNo);

        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        //MachineText
        [LabelAttribute("下发机台号")]
        // ReSharper disable once InconsistentNaming
        public static readonly Property<string> MachineTextProperty =
            P<LawnProdNoteCriteria>.Register(e => e.MachineText);

        /// <summary>
        /// A string entry with its own label, kept apart from the Machine reference and MachineId,
        /// so it can hold a value that is not tied to any WipResource.
        /// </summary>
        public string MachineText
        {
            get { return GetProperty(MachineTextProperty); }
            set { SetProperty(MachineTextProperty, value); }
        }

        // ReleaseDate 查询条件
        [LabelAttribute("下发时间")]
        public static readonly Property<DateRange> ReleaseDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.ReleaseDate);

        /// <summary>
        /// A DateRange without date-only metadata, like DeliveryDate.
        /// </summary>
        public DateRange ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }

        // SubmitState 查询条件
        [LabelAttribute("提交状态")]
        public static readonly Property<ProdNoteSubmitState?> SubmitStateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.SubmitState);

        /// <summary>
        /// The enum form of submit state. SubmitStateNew below is a separate string entry with its
        /// own label.
        /// </summary>
        public ProdNoteSubmitState? SubmitState
        {
            get { return GetProperty(SubmitStateProperty); }
            set { SetProperty(SubmitStateProperty, value); }
        }


        [LabelAttribute("提交状态New")]
        public static readonly Property<string> SubmitStateNewProperty =
            P<LawnProdNoteCriteria>.Register(e => e.SubmitStateNew);

        /// <summary>
        /// A string, so it is not limited to ProdNoteSubmitState members and is stored
        /// independently of SubmitState.
        /// </summary>
        public string SubmitStateNew
        {
            get { return GetProperty(SubmitStateNewProperty); }
            set { SetProperty(SubmitStateNewProperty, value); }
        }

        [LabelAttribute("是否已完工")]
        public static readonly Property<bool?> IsFinishProperty =
            P<LawnProdNoteCriteria>.Register(e => e.IsFinish);

        /// <summary>
        /// A three-valued flag: null, true or false. This differs from IsLawnShopProdNote, which
        /// can never be null.
        /// </summary>
        public bool? IsFinish
        {
            get { return GetProperty(IsFinishProperty); }
            set { SetProperty(IsFinishProperty, value); }
        }

        // SigningTime
        [LabelAttribute("签单时间")]
        public static readonly Property<DateRange> SigningTimeProperty =
            P<LawnProdNoteCriteria>.Register(e => e.SigningTime, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// Signing time registered with date-only metadata, like PlanBeginDate.
        /// </summary>
        public DateRange SigningTime
        {
            get { return GetProperty(SigningTimeProperty); }
            set { SetProperty(SigningTimeProperty, value); }
        }

        //ProductionType
        [LabelAttribute("生产类型")]
        public static readonly Property<ProductionType?> ProductionTypeProperty =
            P<LawnProdNoteCriteria>.Register(e => e.ProductionType);

        /// <summary>
        /// Nullable production type; the property name matches its enum type name, so inside this
        /// class the bare name ProductionType refers to the property.
        /// </summary>
        public ProductionType? ProductionType
        {
            get { return GetProperty(ProductionTypeProperty); }
            set { SetProperty(ProductionTypeProperty, value); }
        }

        //IsSampleOrderNew
        [LabelAttribute("样品订单")]
        public static readonly Property<YesNo?> IsSampleOrderNewProperty =
            P<LawnProdNoteCriteria>.Register(e => e.IsSampleOrderNew);

        /// <summary>
        /// A YesNo? rather than a bool?, so its values are the members of the YesNo enum, or null.
        /// </summary>
        public YesNo? IsSampleOrderNew
        {
            get { return GetProperty(IsSampleOrderNewProperty); }
            set { SetProperty(IsSampleOrderNewProperty, value); }
        }

        //IsPatternGrass
        [LabelAttribute("图案草订单")]
        public static readonly Property<YesNo?> IsPatternGrassProperty =
            P<LawnProdNoteCriteria>.Register(e => e.IsPatternGrass);

        /// <summary>
        /// Same YesNo? shape as IsSampleOrderNew, stored as a separate entry.
        /// </summary>
        public YesNo? IsPatternGrass
        {
            get { return GetProperty(IsPatternGrassProperty); }
            set { SetProperty(IsPatternGrassProperty, value); }
        }

        //ResignState
        [LabelAttribute("重签状态")]
        public static readonly Property<ResignState?> ResignStateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.ResignState);

        /// <summary>
        /// Like ProductionType, the property shares its name with its enum type.
        /// </summary>
        public ResignState? ResignState
        {
            get { return GetProperty(ResignStateProperty); }
            set { SetProperty(ResignStateProperty, value); }
        }

        //ResignDate
        [LabelAttribute("重签日期")]
        public static readonly Property<DateRange> ResignDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.ResignDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// Date-only metadata, matching SigningTime and the plan dates.
        /// </summary>
        public DateRange ResignDate
        {
            get { return GetProperty(ResignDateProperty); }
            set { SetProperty(ResignDateProperty, value); }
        }

        // CreateBy 查询条件
        [LabelAttribute("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty =
            P<LawnProdNoteCriteria>.RegisterRefId(e => e.CreateById, ReferenceType.Association);

        /// <summary>
        /// Creator key, registered as an association id like MachineId and cast from
        /// GetRefNullableId the same way.
        /// </summary>
        public double? CreateById
        {
            get { return (double?)GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }

        /// <summary>
        /// The only registered descriptor here with no label attribute. It binds the Employee
        /// reference to CreateByIdProperty, so the reference and its id stay linked.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty =
            P<LawnProdNoteCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);

        /// <summary>
        /// Reads the Employee through the reference descriptor, whose id side is CreateById.
        /// </summary>
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        // CreateDate 查询条件
        [LabelAttribute("创建时间")]
        public static readonly Property<DateRange>
            CreateDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// The declaration is split over three lines but registers a date-only DateRange like the
        /// others.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        // UpdateDate 查询条件

        [LabelAttribute("修改时间")]
        public static readonly Property<DateRange>
            UpdateDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.UpdateDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// Date-only like CreateDate, and a separate range, so creation and update dates are
        /// filtered independently.
        /// </summary>
        public DateRange UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }

        // Version 查询条件
        [LabelAttribute("版本号")]
        public static readonly Property<string> VersionProperty =
            P<LawnProdNoteCriteria>.Register(e => e.Version);

        /// <summary>
        /// Version as free text; as a string it gets no ordering or numeric comparison from this
        /// class.
        /// </summary>
        public string Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        // GrassVolumeType 查询条件
        [LabelAttribute("草卷类型")]
        public static readonly Property<GrassVolumeType?> GrassVolumeTypeProperty =
            P<LawnProdNoteCriteria>.Register(e => e.GrassVolumeType);

        /// <summary>
        /// Grass roll type, nullable like the other enum filters.
        /// </summary>
        public GrassVolumeType? GrassVolumeType
        {
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { SetProperty(GrassVolumeTypeProperty, value); }
        }

        // CutType
        [LabelAttribute("裁切类型")]
        public static readonly Property<CutType?> CutTypeProperty =
            P<LawnProdNoteCriteria>.Register(e => e.CutType);

        /// <summary>
        /// Cut type; the property name matches its enum type name, as with ProductionType.
        /// </summary>
        public CutType? CutType
        {
            get { return GetProperty(CutTypeProperty); }
            set { SetProperty(CutTypeProperty, value); }
        }

        // HasPlanRemark
        [LabelAttribute("计划备注")]
        public static readonly Property<HasPlanRemark?> HasPlanRemarkProperty =
            P<LawnProdNoteCriteria>.Register(e => e.HasPlanRemark);

        /// <summary>
        /// Nullable HasPlanRemark enum from the imported enum namespaces.
        /// </summary>
        public HasPlanRemark? HasPlanRemark
        {
            get { return GetProperty(HasPlanRemarkProperty); }
            set { SetProperty(HasPlanRemarkProperty, value); }
        }

        //BackAdheWay
        [LabelAttribute("背胶分类")]
        public static readonly Property<string> BackAdheWayProperty =
            P<LawnProdNoteCriteria>.Register(e => e.BackAdheWay);

        /// <summary>
        /// Backing-adhesive category held as a string, so values are not limited to an enum.
        /// </summary>
        public string BackAdheWay
        {
            get { return GetProperty(BackAdheWayProperty); }
            set { SetProperty(BackAdheWayProperty, value); }
        }

        //BackAdheCode
        [LabelAttribute("背胶代码")]
        public static readonly Property<string> BackAdheCodeProperty =
            P<LawnProdNoteCriteria>.Register(e => e.BackAdheCode);

        /// <summary>
        /// Backing-adhesive code as free text, an entry separate from BackAdheWay.
        /// </summary>
        public string BackAdheCode
        {
            get { return GetProperty(BackAdheCodeProperty); }
            set { SetProperty(BackAdheCodeProperty, value); }
        }

        //AuditFinishDate 查询条件
        [LabelAttribute("签单完成时间")]
        public static readonly Property<DateRange> AuditFinishDateProperty =
            P<LawnProdNoteCriteria>.Register(e => e.AuditFinishDate);

        /// <summary>
        /// A DateRange without date-only metadata, unlike SigningTime.
        /// </summary>
        public DateRange AuditFinishDate
        {
            get { return GetProperty(AuditFinishDateProperty); }
            set { SetProperty(AuditFinishDateProperty, value); }
        }

        //JoinWidths
        [LabelAttribute("幅宽")]
        public static readonly Property<string> JoinWidthsProperty =
            P<LawnProdNoteCriteria>.Register(e => e.JoinWidths);

        /// <summary>
        /// Widths held in a single string, with no parsing into numbers in this class.
        /// </summary>
        public string JoinWidths
        {
            get { return GetProperty(JoinWidthsProperty); }
            set { SetProperty(JoinWidthsProperty, value); }
        }

        //PackageFilm
        [LabelAttribute("包装膜")]
        public static readonly Property<string> PackageFilmProperty =
            P<LawnProdNoteCriteria>.Register(e => e.PackageFilm);

        /// <summary>
        /// Packaging film as free text, the last filter in the criteria.
        /// </summary>
        public string PackageFilm
        {
            get { return GetProperty(PackageFilmProperty); }
            set { SetProperty(PackageFilmProperty, value); }
        }
    }
}
