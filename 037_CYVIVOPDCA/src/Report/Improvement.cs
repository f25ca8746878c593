/*
 * Defines the Improvement root entity, which records an improvement: where it came from, the
 * problem, links to organisation units, workflow and verification data, and several child lists.
 * Every stored value goes through a static descriptor registered with P<Improvement>. Each
 * instance property only forwards to the DataEntity accessors, so the base class holds the values.
 * Each reference is registered as an id descriptor plus an entity descriptor built from it, and
 * the view descriptors near the end read one field through those references. The class attributes
 * name FactoryId, WarehouseId and CorrectionNo as strings, so renaming those properties breaks the
 * attributes.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Inspections;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.DataAuth;
using CYVIVO.MetaModel;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Warehouses;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Report
{
    /// <summary>
    ///  改善报告_Entity
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(ImprovementCriteria))]
    [EntityDataAuth(typeof(EmployeeEnterprise), "FactoryId", true)]
	[EntityDataAuth(typeof(WarehouseEmployee), "WarehouseId", true)]
    [DisplayMember("CorrectionNo")]
    [Label("改善清单")]
    [BillPrintable(typeof(ImprovementPrintable))]
    [EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [Serializable()]
    public class Improvement: DataEntity
    {
        /// <summary>
        /// Builds a new Improvement whose IsSubmit starts as true rather than bool's default false.
        /// This constructor sets no other field, so all others stay at whatever the descriptors
        /// give.
        /// </summary>
        public Improvement()
        {
            IsSubmit = true;
        }

        /// <summary>
        /// CorrectionNoProperty
        /// </summary>
        [Label("改善单号")]
        public static readonly Property<string> CorrectionNoProperty = P<Improvement>.Register(e => e.CorrectionNo);
        /// <summary>
        /// 改善单号
        /// </summary>
        public string CorrectionNo
        {
            // CorrectionNo is the member named by the class's DisplayMember attribute, which
            // matches it by the string "CorrectionNo". Reads and writes go straight through
            // CorrectionNoProperty, and this accessor adds no check of its own.
            get { return GetProperty(CorrectionNoProperty); }
            set { SetProperty(CorrectionNoProperty, value); }
        }
        /// <summary>
        /// SourceBillIdProperty
        /// </summary>
        [Label("来源单据Id")]
        public static readonly Property<double?> SourceBillIdProperty = P<Improvement>.Register(e => e.SourceBillId);
        /// <summary>
        /// 来源单据Id
        /// </summary>
        public double? SourceBillId
        {
            // Kept as a plain nullable double through Register, not through RegisterRefId like the
            // reference ids further down. No entity property is paired with it, so setting it
            // attaches no bill object to this Improvement.
            get { return GetProperty(SourceBillIdProperty); }
            set { SetProperty(SourceBillIdProperty, value); }
        }
        /// <summary>
        /// InspectionNoProperty
        /// </summary>
        [Label("检验单号")]
        [MaxLength(25)]
        public static readonly Property<string> InspectionNoProperty = P<Improvement>.Register(e => e.InspectionNo);
        /// <summary>
        /// 检验单号
        /// </summary>
        public string InspectionNo
        {
            // The accessor does no length check here. The limit of 25 characters exists only as
            // the MaxLength attribute on InspectionNoProperty, so a 26-character number is caught,
            // if at all, wherever that attribute is enforced.
            get { return GetProperty(InspectionNoProperty); }
            set { SetProperty(InspectionNoProperty, value); }
        }
        /// <summary>
        /// SourceBillTypeProperty
        /// </summary>
        [Label("来源单据类型")]
        public static readonly Property<InspectionType?> SourceBillTypeProperty = P<Improvement>.Register(e => e.SourceBillType);
        /// <summary>
        /// 来源单据类型
        /// </summary>
        public InspectionType? SourceBillType
        {
            // Nullable enum, so null stands for "no source bill type" and is kept apart from every
            // InspectionType member.
            get { return GetProperty(SourceBillTypeProperty); }
            set { SetProperty(SourceBillTypeProperty, value); }
        }
        /// <summary>
        /// BatchNoProperty
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty = P<Improvement>.Register(e => e.BatchNo);
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }
        /// <summary>
        /// BatchQtyProperty
        /// </summary>
        [Label("批量数")]
        [MaxValue(100000)]
        [MinValue(0)]
        public static readonly Property<decimal?> BatchQtyProperty = P<Improvement>.Register(e => e.BatchQty);
        /// <summary>
        /// 批量数
        /// </summary>
        public decimal? BatchQty
        {
            // The descriptor carries MinValue(0) and MaxValue(100000), and this accessor checks
            // neither. For example, 100001 lies above the declared upper bound and -1 below the
            // lower one, while null falls outside both checks because no number is present.
            get { return GetProperty(BatchQtyProperty); }
            set { SetProperty(BatchQtyProperty, value); }
        }
        /// <summary>
        /// MakingDateProperty
        /// </summary>
        [Label("制单时间")]
        public static readonly Property<DateTime> MakingDateProperty = P<Improvement>.Register(e => e.MakingDate);
        /// <summary>
        /// 制单时间
        /// </summary>
        public DateTime MakingDate
        {
            // Declared as a non-nullable DateTime, unlike InitiateDate and VerifyDate. Reading it
            // therefore always yields a DateTime value and never null, even when no making date
            // has been assigned.
            get { return GetProperty(MakingDateProperty); }
            set { SetProperty(MakingDateProperty, value); }
        }
        /// <summary>
        /// CancelReasonProperty
        /// </summary>
        [Label("取消原因")]
        public static readonly Property<string> CancelReasonProperty = P<Improvement>.Register(e => e.CancelReason);
        /// <summary>
        /// 取消原因
        /// </summary>
        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { SetProperty(CancelReasonProperty, value); }
        }
        /// <summary>
        /// InitiateDateProperty
        /// </summary>
        [Label("发起时间")]
        public static readonly Property<DateTime?> InitiateDateProperty = P<Improvement>.Register(e => e.InitiateDate);
        /// <summary>
        /// 发起时间
        /// </summary>
        public DateTime? InitiateDate
        {
            // Nullable, so an Improvement can exist with no initiation time recorded.
            get { return GetProperty(InitiateDateProperty); }
            set { SetProperty(InitiateDateProperty, value); }
        }
        /// <summary>
        /// IsManuallyBuildProperty
        /// </summary>
        [Label("是否手工新建")]
        public static readonly Property<bool> IsManuallyBuildProperty = P<Improvement>.Register(e => e.IsManuallyBuild);
        /// <summary>
        /// 是否手工新建
        /// </summary>
        public bool IsManuallyBuild
        {
            // The constructor sets only IsSubmit, so this flag gets no value there and keeps
            // whatever the descriptor yields until a caller sets it.
            get { return GetProperty(IsManuallyBuildProperty); }
            set { SetProperty(IsManuallyBuildProperty, value); }
        }
        /// <summary>
        /// DefectLevelProperty
        /// </summary>
        [Label("问题等级")]
        public static readonly Property<string> DefectLevelProperty = P<Improvement>.Register(e => e.DefectLevel);
        /// <summary>
        /// 问题等级
        /// </summary>
        public string DefectLevel
        {
            // A free-text level held as a string. It is not a reference, so it is stored
            // separately from the Defect reference further down.
            get { return GetProperty(DefectLevelProperty); }
            set { SetProperty(DefectLevelProperty, value); }
        }
        /// <summary>
        /// DefectDescriptionProperty
        /// </summary>
        [Label("问题描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<Improvement>.Register(e => e.DefectDescription);
        /// <summary>
        /// 问题描述
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }
        /// <summary>
        /// 缺陷代码Id
        /// </summary>
        [Label("缺陷代码")]
        public static readonly IRefIdProperty DefectIdProperty = P<Improvement>.RegisterRefId<double>(e => e.DefectId, ReferenceType.Normal);
        /// <summary>
        /// Reads and writes go through GetRefId and SetRefId, the pair not used by the other
        /// reference ids in this class. The result is still cast to double?, so a null id reaches
        /// callers as null.
        /// </summary>
        public double? DefectId
        {
            get { return (double?)GetRefId(DefectIdProperty); }
            set { SetRefId(DefectIdProperty, value); }
        }
        /// <summary>
        /// 缺陷代码Property
        /// </summary>
        
        public static readonly RefEntityProperty<Defect> DefectProperty = P<Improvement>.RegisterRef(e => e.Defect, DefectIdProperty);
        /// <summary>
        /// DefectProperty was registered on top of DefectIdProperty, so this entity and DefectId
        /// describe one reference. DefectCodeDescription further down reads Defect.Description
        /// through the same link.
        /// </summary>
        public Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { SetRefEntity(DefectProperty, value); }
        }
        /// <summary>
        /// 班组Id
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<Improvement>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Normal);
        /// <summary>
        /// Same id-and-entity pairing as DefectId, but through the nullable accessors
        /// GetRefNullableId and SetRefNullableId. The object returned is cast to double?.
        /// </summary>
        public double? WorkGroupId
        {
            get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// 班组Property
        /// </summary>
        
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<Improvement>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// Entity side of WorkGroupIdProperty. WorkGrouppName further down reads WorkGroup.Name
        /// through it.
        /// </summary>
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        /// <summary>
        /// ProblemListProperty
        /// </summary>
        [Label("问题列表")]
        public static readonly ListProperty<EntityList<Problem>> ProblemListProperty = P<Improvement>.RegisterList(e => e.ProblemList);
        /// <summary>
        /// 问题列表
        /// </summary>
        public EntityList<Problem> ProblemList
        {
            // Getter only, so callers change the list's contents but cannot replace the list.
            // GetLazyList is given ProblemListProperty, which was registered without its own
            // loader, unlike ReasonListProperty.
            get { return GetLazyList(ProblemListProperty); }
        }
        /// <summary>
        /// 客户Id
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<Improvement>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// Customer reference id, stored through the nullable ref-id accessors and cast to double?
        /// on read.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        /// <summary>
        /// 客户Property
        /// </summary>
        
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<Improvement>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// Entity side of CustomerIdProperty. CustomerName reads Customer.Name through it.
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        /// <summary>
        /// 供应商Id
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<Improvement>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// Supplier reference id. It is stored in the same way as CustomerId, so an Improvement may
        /// carry a customer, a supplier, both or neither.
        /// </summary>
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// 供应商Property
        /// </summary>
        
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<Improvement>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// Entity side of SupplierIdProperty. SupplierName reads Supplier.Name through it.
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }
        /// <summary>
        /// 产线Id
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty = P<Improvement>.RegisterRefId<double>(e => e.LineId, ReferenceType.Normal);
        /// <summary>
        /// Production-line reference id. It points at a WipResource rather than an Enterprise.
        /// </summary>
        public double? LineId
        {
            get { return (double?)GetRefNullableId(LineIdProperty); }
            set { SetRefNullableId(LineIdProperty, value); }
        }
        /// <summary>
        /// 产线Property
        /// </summary>
        
        public static readonly RefEntityProperty<WipResource> LineProperty = P<Improvement>.RegisterRef(e => e.Line, LineIdProperty);
        /// <summary>
        /// Entity side of LineIdProperty. LineName reads Line.Name through it.
        /// </summary>
        public WipResource Line
        {
            get { return GetRefEntity(LineProperty); }
            set { SetRefEntity(LineProperty, value); }
        }
        /// <summary>
        /// 车间Id
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<Improvement>.RegisterRefId<double>(e => e.WorkShopId, ReferenceType.Normal);
        /// <summary>
        /// Workshop reference id. Its entity type is Enterprise, the same type that Factory uses.
        /// </summary>
        public double? WorkShopId
        {
            get { return (double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        /// <summary>
        /// 车间Property
        /// </summary>
        
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<Improvement>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        /// <summary>
        /// Enterprise is shared with Factory, but WorkShopProperty and FactoryProperty are separate
        /// descriptors with separate ids, so setting one leaves the other unchanged.
        /// </summary>
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }
        /// <summary>
        /// OpertionLogsProperty
        /// </summary>
        [Label("操作记录列表")]
        public static readonly ListProperty<EntityList<OperationLog>> OpertionLogsProperty = P<Improvement>.RegisterList(e => e.OpertionLogs);
        /// <summary>
        /// 操作记录列表
        /// </summary>
        public EntityList<OperationLog> OpertionLogs
        {
            // The property keeps the spelling OpertionLogs, and OpertionLogsProperty registers
            // that same name. Like ProblemList it has only a getter over GetLazyList.
            get { return GetLazyList(OpertionLogsProperty); }
        }
        /// <summary>
        /// SourceProperty
        /// </summary>
        [Label("问题来源")]
        public static readonly Property<ProblemSource> SourceProperty = P<Improvement>.Register(e => e.Source);
        /// <summary>
        /// 问题来源
        /// </summary>
        public ProblemSource Source
        {
            // Non-nullable enum, so Source always yields a ProblemSource member, unlike the
            // nullable SourceBillType.
            get { return GetProperty(SourceProperty); }
            set { SetProperty(SourceProperty, value); }
        }
        /// <summary>
        /// StateProperty
        /// </summary>
        [Label("改善状态")]
        public static readonly Property<BillState> StateProperty = P<Improvement>.Register(e => e.State);
        /// <summary>
        /// 改善状态
        /// </summary>
        public BillState State
        {
            // Non-nullable BillState. This class holds the value but contains no rules for moving
            // between states.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// 产品编码Id
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<Improvement>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// Product reference id, cast to double? on read. It is the starting point of the ItemCode
        /// and ItemName view paths.
        /// </summary>
        public double? ProductId
        {
            get { return (double?)GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 产品编码Property
        /// </summary>
        
        public static readonly RefEntityProperty<Item> ProductProperty = P<Improvement>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// Entity side of ProductIdProperty. ItemCode and ItemName read Product.Code and
        /// Product.Name through it.
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        /// <summary>
        /// PresetBatchProperty
        /// </summary>
        [Label("预设效果验证批次")]
        [MaxValue(100000)]
        [MinValue(1)]
        public static readonly Property<int?> PresetBatchProperty = P<Improvement>.Register(e => e.PresetBatch);
        /// <summary>
        /// 预设效果验证批次
        /// </summary>
        public int? PresetBatch
        {
            // Bounds on the descriptor are 1 to 100000. A value of 0 lies below them, and null
            // carries no number to compare.
            get { return GetProperty(PresetBatchProperty); }
            set { SetProperty(PresetBatchProperty, value); }
        }
        /// <summary>
        /// BatchProperty
        /// </summary>
        [Label("效果验证批次")]
        [MaxValue(100000)]
        [MinValue(1)]
        public static readonly Property<int?> BatchProperty = P<Improvement>.Register(e => e.Batch);
        /// <summary>
        /// 效果验证批次
        /// </summary>
        public int? Batch
        {
            // Declared with the same 1 to 100000 bounds as PresetBatch. Nothing in this class
            // compares Batch with PresetBatch.
            get { return GetProperty(BatchProperty); }
            set { SetProperty(BatchProperty, value); }
        }
        /// <summary>
        /// 发起人Id
        /// </summary>
        [Label("发起人")]
        public static readonly IRefIdProperty InitiatorIdProperty = P<Improvement>.RegisterRefId<double>(e => e.InitiatorId, ReferenceType.Normal);
        /// <summary>
        /// Initiator reference id, pointing at an Employee.
        /// </summary>
        public double? InitiatorId
        {
            get { return (double?)GetRefNullableId(InitiatorIdProperty); }
            set { SetRefNullableId(InitiatorIdProperty, value); }
        }
        /// <summary>
        /// 发起人Property
        /// </summary>
        
        public static readonly RefEntityProperty<Employee> InitiatorProperty = P<Improvement>.RegisterRef(e => e.Initiator, InitiatorIdProperty);
        /// <summary>
        /// Entity side of InitiatorIdProperty. InitiatorName reads Initiator.Name through it.
        /// </summary>
        public Employee Initiator
        {
            get { return GetRefEntity(InitiatorProperty); }
            set { SetRefEntity(InitiatorProperty, value); }
        }
        /// <summary>
        /// 效果验证人Id
        /// </summary>
        [Label("效果验证人")]
        public static readonly IRefIdProperty EffectVerifierIdProperty = P<Improvement>.RegisterRefId<double>(e => e.EffectVerifierId, ReferenceType.Normal);
        /// <summary>
        /// The label is placed on this instance property as well as on EffectVerifierIdProperty
        /// above. Both carry the same text, so renaming one label leaves the other as it was.
        /// </summary>
        [Label("效果验证人")]
        public double? EffectVerifierId
        {
            get { return (double?)GetRefNullableId(EffectVerifierIdProperty); }
            set { SetRefNullableId(EffectVerifierIdProperty, value); }
        }
        /// <summary>
        /// 效果验证人Property
        /// </summary>
        
        public static readonly RefEntityProperty<Employee> EffectVerifierProperty = P<Improvement>.RegisterRef(e => e.EffectVerifier, EffectVerifierIdProperty);
        /// <summary>
        /// A second Employee reference kept apart from Initiator. Both may point at the same
        /// employee id. EffectVerifierName reads this entity's Name.
        /// </summary>
        public Employee EffectVerifier
        {
            get { return GetRefEntity(EffectVerifierProperty); }
            set { SetRefEntity(EffectVerifierProperty, value); }
        }
        /// <summary>
        /// SignatureListProperty
        /// </summary>
        [Label("会签信息")]
        public static readonly ListProperty<EntityList<SignatureInfo>> SignatureListProperty = P<Improvement>.RegisterList(e => e.SignatureList);
        /// <summary>
        /// 会签信息
        /// </summary>
        public EntityList<SignatureInfo> SignatureList
        {
            // Getter only, over GetLazyList with SignatureListProperty, which was registered
            // without a custom loader.
            get { return GetLazyList(SignatureListProperty); }
        }
        /// <summary>
        /// ReasonListProperty
        /// </summary>
        [Label("驳回原因")]
        public static readonly ListProperty<EntityList<RejectReason>> ReasonListProperty = P<Improvement>.RegisterList(e => e.ReasonList,
        new ListPropertyMeta { HasManyType = HasManyType.Aggregation,
        DataProvider = new ListLoaderProvider(e => (e as Improvement).LoadReasonList())
        });
        /// <summary>
        /// The loader given to ReasonListProperty's ListLoaderProvider. The lambda casts its
        /// argument with "as Improvement", so a non-Improvement argument becomes null and the call
        /// throws a NullReferenceException before this method runs.
        /// </summary>
        private EntityList<RejectReason> LoadReasonList()
        {
            // Queries nothing and builds a new, empty EntityList<RejectReason> on every call.
            // Whatever ReasonList shows therefore does not come from stored rows loaded here.
            return new EntityList<RejectReason>();
        }
        /// <summary>
        /// 驳回原因
        /// </summary>
        public EntityList<RejectReason> ReasonList
        {
            // The only list in this class whose descriptor names HasManyType.Aggregation and a
            // data provider. GetLazyList receives ReasonListProperty with that metadata attached.
            get { return GetLazyList(ReasonListProperty); }
        }
        /// <summary>
        /// VerifyNoProperty
        /// </summary>
        [Label("效果验证单号")]
        [MaxLength(1000)]
        public static readonly Property<string> VerifyNoProperty = P<Improvement>.Register(e => e.VerifyNo);
        /// <summary>
        /// 效果验证单号
        /// </summary>
        public string VerifyNo
        {
            // The descriptor allows up to 1000 characters, far more than the 25 set for
            // InspectionNo. The value is held as one string.
            get { return GetProperty(VerifyNoProperty); }
            set { SetProperty(VerifyNoProperty, value); }
        }
        /// <summary>
        /// VerifyDateProperty
        /// </summary>
        [Label("验证时间")]
        public static readonly Property<DateTime?> VerifyDateProperty = P<Improvement>.Register(e => e.VerifyDate);
        /// <summary>
        /// 验证时间
        /// </summary>
        public DateTime? VerifyDate
        {
            // Nullable, like InitiateDate. A record with no verification yet simply carries null
            // here.
            get { return GetProperty(VerifyDateProperty); }
            set { SetProperty(VerifyDateProperty, value); }
        }
        /// <summary>
        /// SummarizeProperty
        /// </summary>
        [Label("改善总结")]
        [MaxLength(1000)]
        public static readonly Property<string> SummarizeProperty = P<Improvement>.Register(e => e.Summarize);
        /// <summary>
        /// 改善总结
        /// </summary>
        public string Summarize
        {
            // Limited to 1000 characters by MaxLength on SummarizeProperty. As with the other
            // limits, this accessor does not check the length.
            get { return GetProperty(SummarizeProperty); }
            set { SetProperty(SummarizeProperty, value); }
        }
        /// <summary>
        /// ConclusionProperty
        /// </summary>
        [Label("改善验证结论")]
        public static readonly Property<VerifyConclusion?> ConclusionProperty = P<Improvement>.Register(e => e.Conclusion);
        /// <summary>
        /// 改善验证结论
        /// </summary>
        public VerifyConclusion? Conclusion
        {
            // Nullable enum, so "no conclusion yet" is null and stays distinct from every
            // VerifyConclusion member.
            get { return GetProperty(ConclusionProperty); }
            set { SetProperty(ConclusionProperty, value); }
        }
        /// <summary>
        /// AttachmentListProperty
        /// </summary>
        [Label("附件")]
        public static readonly ListProperty<EntityList<PdcaAttachment>> AttachmentListProperty = P<Improvement>.RegisterList(e => e.AttachmentList);
        /// <summary>
        /// 附件
        /// </summary>
        public EntityList<PdcaAttachment> AttachmentList
        {
            // Getter-only lazy list of PdcaAttachment rows. It follows the same pattern as
            // ProblemList and SignatureList.
            get { return GetLazyList(AttachmentListProperty); }
        }
        /// <summary>
        /// IsSubmitProperty
        /// </summary>
        [Label("是否提交")]
        public static readonly Property<bool> IsSubmitProperty = P<Improvement>.Register(e => e.IsSubmit);
        /// <summary>
        /// 是否提交
        /// </summary>
        public bool IsSubmit
        {
            // Starts as true because the constructor sets it. A caller that wants an unsubmitted
            // record must set it to false explicitly after construction.
            get { return GetProperty(IsSubmitProperty); }
            set { SetProperty(IsSubmitProperty, value); }
        }
        /// <summary>
        /// 工厂Id
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<Improvement>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Normal);
        public double? FactoryId
        {
            // The class-level EntityDataAuth attribute names "FactoryId" together with
            // EmployeeEnterprise, so data authorisation finds this property by its name.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        /// <summary>
        /// 工厂Property
        /// </summary>
        
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<Improvement>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            // Entity side of FactoryIdProperty. It uses the Enterprise type, like WorkShop.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<Improvement>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);
        public double? WarehouseId
        {
            // Named by the second EntityDataAuth attribute, the one with WarehouseEmployee, so
            // renaming this property breaks that string match.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 仓库Property
        /// </summary>
        
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<Improvement>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            // Entity side of WarehouseIdProperty, typed as Warehouse.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// MeasureVerifiersProperty
        /// </summary>
        [Label("执行验证人")]
        [MaxLength(1000)]
        public static readonly Property<string> MeasureVerifiersProperty = P<Improvement>.Register(e => e.MeasureVerifiers);
        /// <summary>
        /// 执行验证人
        /// </summary>
        public string MeasureVerifiers
        {
            // Holds the execution verifiers as one string of up to 1000 characters, not as
            // Employee references like Initiator and EffectVerifier.
            get { return GetProperty(MeasureVerifiersProperty); }
            set { SetProperty(MeasureVerifiersProperty, value); }
        }
        /// <summary>
        /// 工作流实例Id
        /// </summary>
        [Label("工作流实例")]
        public static readonly IRefIdProperty FlowInstanceIdProperty = P<Improvement>.RegisterRefId<double>(e => e.FlowInstanceId, ReferenceType.Normal);
        public double? FlowInstanceId
        {
            // Workflow-instance reference id. FlowInstanceStatus reads through the entity built on
            // it.
            get { return (double?)GetRefNullableId(FlowInstanceIdProperty); }
            set { SetRefNullableId(FlowInstanceIdProperty, value); }
        }
        /// <summary>
        /// 工作流实例Property
        /// </summary>
        
        public static readonly RefEntityProperty<FlowInstance> FlowInstanceProperty = P<Improvement>.RegisterRef(e => e.FlowInstance, FlowInstanceIdProperty);
        public FlowInstance FlowInstance
        {
            // Entity side of FlowInstanceIdProperty. FlowInstanceStatus reads its WorkFlowStatus.
            get { return GetRefEntity(FlowInstanceProperty); }
            set { SetRefEntity(FlowInstanceProperty, value); }
        }
        /// <summary>
        /// IsRejectProperty
        /// </summary>
        [Label("驳回")]
        public static readonly Property<bool> IsRejectProperty = P<Improvement>.Register(e => e.IsReject);
        /// <summary>
        /// 驳回
        /// </summary>
        public bool IsReject
        {
            // A plain flag stored separately from RejectReason and ReasonList. Setting it changes
            // neither of them.
            get { return GetProperty(IsRejectProperty); }
            set { SetProperty(IsRejectProperty, value); }
        }
        /// <summary>
        /// RejectReasonProperty
        /// </summary>
        [Label("驳回原因")]
        public static readonly Property<string> RejectReasonProperty = P<Improvement>.Register(e => e.RejectReason);
        /// <summary>
        /// 驳回原因
        /// </summary>
        public string RejectReason
        {
            // A single free-text reason, stored separately from the ReasonList collection even
            // though both carry the same label.
            get { return GetProperty(RejectReasonProperty); }
            set { SetProperty(RejectReasonProperty, value); }
        }
        /// <summary>
        /// WorkFlowActivityIdProperty
        /// </summary>
        [Label("工作流节点GUID")]
        public static readonly Property<string> WorkFlowActivityIdProperty = P<Improvement>.Register(e => e.WorkFlowActivityId);
        /// <summary>
        /// 工作流节点GUID
        /// </summary>
        public string WorkFlowActivityId
        {
            // Held as a plain string, not as a reference. The class links it neither to
            // FlowInstance nor to FlowInstanceId.
            get { return GetProperty(WorkFlowActivityIdProperty); }
            set { SetProperty(WorkFlowActivityIdProperty, value); }
        }
        /// <summary>
        /// 质量分类编码Id
        /// </summary>
        [Label("质量分类编码")]
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<Improvement>.RegisterRefId<double>(e => e.QualityCategoryId, ReferenceType.Normal);
        public double? QualityCategoryId
        {
            // Quality-category reference id. QualityCategoryCode and QualityCategoryName read
            // through the entity built on it.
            get { return (double?)GetRefNullableId(QualityCategoryIdProperty); }
            set { SetRefNullableId(QualityCategoryIdProperty, value); }
        }
        /// <summary>
        /// 质量分类编码Property
        /// </summary>
        
        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<Improvement>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);
        public QualityCategory QualityCategory
        {
            // Entity side of QualityCategoryIdProperty. It is the source for both quality-category
            // view properties below.
            get { return GetRefEntity(QualityCategoryProperty); }
            set { SetRefEntity(QualityCategoryProperty, value); }
        }
        /// <summary>
        /// ItemCodeProperty
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<Improvement>.RegisterView(e => e.ItemCode, p => p.Product.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Registered with RegisterView on the path Product.Code, and has no setter. Its value
            // can only come through that path, so it follows ProductId rather than being stored on
            // its own.
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// ItemNameProperty
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<Improvement>.RegisterView(e => e.ItemName, p => p.Product.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // View over Product.Name, the companion of ItemCode along the same Product reference.
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// QualityCategoryCodeProperty
        /// </summary>
        [Label("质量分类编码")]
        public static readonly Property<string> QualityCategoryCodeProperty = P<Improvement>.RegisterView(e => e.QualityCategoryCode, p => p.QualityCategory.Code);
        /// <summary>
        /// 质量分类编码
        /// </summary>
        public string QualityCategoryCode
        {
            // View over QualityCategory.Code. It shares its label with QualityCategoryIdProperty,
            // but it yields the category's code string, not the id.
            get { return GetProperty(QualityCategoryCodeProperty); }
        }
        /// <summary>
        /// QualityCategoryNameProperty
        /// </summary>
        [Label("质量分类名称")]
        public static readonly Property<string> QualityCategoryNameProperty = P<Improvement>.RegisterView(e => e.QualityCategoryName, p => p.QualityCategory.Name);
        /// <summary>
        /// QualityCategoryName
        /// </summary>
        [Label("质量分类名称")]
        public string QualityCategoryName
        {
            // View over QualityCategory.Name. The label sits on both this property and its
            // descriptor.
            get { return GetProperty(QualityCategoryNameProperty); }
        }
        /// <summary>
        /// DefectCodeDescriptionProperty
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> DefectCodeDescriptionProperty = P<Improvement>.RegisterView(e => e.DefectCodeDescription, p => p.Defect.Description);
        /// <summary>
        /// DefectCodeDescription
        /// </summary>
        public string DefectCodeDescription
        {
            // View over Defect.Description, so it depends on DefectId, the one id read through
            // GetRefId.
            get { return GetProperty(DefectCodeDescriptionProperty); }
        }
        /// <summary>
        /// WorkShopNameProperty
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> WorkShopNameProperty = P<Improvement>.RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);
        /// <summary>
        /// WorkShopName
        /// </summary>
        public string WorkShopName
        {
            // View over WorkShop.Name. It reaches the workshop Enterprise, not the Factory one.
            get { return GetProperty(WorkShopNameProperty); }
        }
        /// <summary>
        /// LineNameProperty
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> LineNameProperty = P<Improvement>.RegisterView(e => e.LineName, p => p.Line.Name);
        /// <summary>
        /// LineName
        /// </summary>
        public string LineName
        {
            // View over Line.Name on the WipResource reference.
            get { return GetProperty(LineNameProperty); }
        }
        /// <summary>
        /// WorkGrouppNameProperty
        /// </summary>
        [Label("班组")]
        public static readonly Property<string> WorkGrouppNameProperty = P<Improvement>.RegisterView(e => e.WorkGrouppName, p => p.WorkGroup.Name);
        /// <summary>
        /// WorkGrouppName
        /// </summary>
        public string WorkGrouppName
        {
            // View over WorkGroup.Name. The property and its descriptor both keep the spelling
            // WorkGrouppName.
            get { return GetProperty(WorkGrouppNameProperty); }
        }
        /// <summary>
        /// SupplierNameProperty
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierNameProperty = P<Improvement>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        /// <summary>
        /// SupplierName
        /// </summary>
        public string SupplierName
        {
            // View over Supplier.Name, read through SupplierIdProperty's entity.
            get { return GetProperty(SupplierNameProperty); }
        }
        /// <summary>
        /// CustomerNameProperty
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerNameProperty = P<Improvement>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        /// <summary>
        /// CustomerName
        /// </summary>
        public string CustomerName
        {
            // View over Customer.Name, read through CustomerIdProperty's entity.
            get { return GetProperty(CustomerNameProperty); }
        }
        /// <summary>
        /// InitiatorNameProperty
        /// </summary>
        [Label("发起人")]
        public static readonly Property<string> InitiatorNameProperty = P<Improvement>.RegisterView(e => e.InitiatorName, p => p.Initiator.Name);
        /// <summary>
        /// InitiatorName
        /// </summary>
        public string InitiatorName
        {
            // View over Initiator.Name. It carries the same label as the Initiator reference.
            get { return GetProperty(InitiatorNameProperty); }
        }
        /// <summary>
        /// EffectVerifierNameProperty
        /// </summary>
        [Label("效果验证人")]
        public static readonly Property<string> EffectVerifierNameProperty = P<Improvement>.RegisterView(e => e.EffectVerifierName, p => p.EffectVerifier.Name);
        /// <summary>
        /// EffectVerifierName
        /// </summary>
        [Label("效果验证人")]
        public string EffectVerifierName
        {
            // View over EffectVerifier.Name. The label sits on both this property and its
            // descriptor.
            get { return GetProperty(EffectVerifierNameProperty); }
        }
        /// <summary>
        /// FlowInstanceStatusProperty
        /// </summary>
        [Label("流程状态")]
        public static readonly Property<WorkFlowStatus?> FlowInstanceStatusProperty = P<Improvement>.RegisterView(e => e.FlowInstanceStatus, p => p.FlowInstance.WorkFlowStatus);
        /// <summary>
        /// FlowInstanceStatus
        /// </summary>
        public WorkFlowStatus? FlowInstanceStatus
        {
            // View over FlowInstance.WorkFlowStatus, typed as nullable WorkFlowStatus. It has no
            // setter, so the status can only come through FlowInstanceId's entity and cannot be
            // assigned on Improvement.
            get { return GetProperty(FlowInstanceStatusProperty); }
        }
    }
}
