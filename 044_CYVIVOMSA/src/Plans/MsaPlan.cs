/*
 * Defines the persisted MSA plan entity, with its fields held as registered managed properties.
 * Each static descriptor is registered once against MsaPlan through P<MsaPlan>, and the matching
 * instance property reads and writes its value through GetProperty and SetProperty rather than a
 * backing field. Validation rules such as Required, MinValue, MaxValue, MaxLength and NotDuplicate
 * sit on the descriptors, not on the accessors. References to other entities are stored as an id
 * property paired with an entity property, and two read-only view properties take text from the
 * referenced gauge account. MsaPlanConfig maps the registered properties onto the MSA_PLAN table.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// The class attributes mark the plan as a serializable root entity. They attach a numbering
    /// configuration entry with NoConfig as its config type, and they name MsaPlansCriteria as the
    /// criteria type used for condition queries over plans.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("MSA执行计划")]
    [EntityWithConfig(typeof(NoConfig), "MSA执行计划编号配置信息", "MSA执行计划编号配置信息")]
    [ConditionQueryType(typeof(MsaPlansCriteria))]
    public class MsaPlan : DataEntity
    {
        /// <summary>
        /// Code is marked NotDuplicate but, unlike Name, carries no Required rule, so its
        /// uniqueness is declared without making the code mandatory.
        /// </summary>
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<String> CodeProperty = P<MsaPlan>.Register(e => e.Code);
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name is mandatory and capped at 80 characters; SampleName below carries the same pair of
        /// rules.
        /// </summary>
        [Required]
        [MaxLength(80)]
        [Label("测量系统名称")]
        public static readonly Property<String> NameProperty = P<MsaPlan>.Register(e => e.Name);
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Precision is nullable, and its MinValue of 0.0001 puts the lowest accepted value just
        /// above zero, so an entered precision of 0 fails this rule.
        /// </summary>
        [Label("量具精度")]
        [MinValue(0.0001)]        
        public static readonly Property<double?> PrecisionProperty = P<MsaPlan>.Register(e => e.Precision);
        public double? Precision
        {
            get { return GetProperty(PrecisionProperty); }
            set { SetProperty(PrecisionProperty, value); }
        }

        [Label("样本名称")]
        [MaxLength(80)]
        [Required]
        public static readonly Property<String> SampleNameProperty = P<MsaPlan>.Register(e => e.SampleName);
        public String SampleName
        {
            get { return GetProperty(SampleNameProperty); }
            set { SetProperty(SampleNameProperty, value); }
        }

        /// <summary>
        /// ReferenceValue is kept as a string, unlike the numeric limits that follow, so any
        /// calculation that needs it as a number has to parse it first.
        /// </summary>
        [Label("参考值")]
        public static readonly Property<String> ReferenceValueProperty = P<MsaPlan>.Register(e => e.ReferenceValue);
        public String ReferenceValue
        {
            get { return GetProperty(ReferenceValueProperty); }
            set { SetProperty(ReferenceValueProperty, value); }
        }

        /// <summary>
        /// LimitUpper, LimitSpecifica and LimitLower are independent nullable doubles; nothing in
        /// this class ties them together or derives PublicErrand from them.
        /// </summary>
        [Label("规格上限")]
        public static readonly Property<double?> LimitUpperProperty = P<MsaPlan>.Register(e => e.LimitUpper);
        public double? LimitUpper
        {
            get { return GetProperty(LimitUpperProperty); }
            set { SetProperty(LimitUpperProperty, value); }
        }

        [Label("规格")]
        public static readonly Property<double?> LimitSpecificaProperty = P<MsaPlan>.Register(e => e.LimitSpecifica);
        public double? LimitSpecifica
        {
            get { return GetProperty(LimitSpecificaProperty); }
            set { SetProperty(LimitSpecificaProperty, value); }
        }

        [Label("规格下限")]
        public static readonly Property<double?> LimitLowerProperty = P<MsaPlan>.Register(e => e.LimitLower);
        public double? LimitLower
        {
            get { return GetProperty(LimitLowerProperty); }
            set { SetProperty(LimitLowerProperty, value); }
        }

        [Label("公差范围")]
        public static readonly Property<double?> PublicErrandProperty = P<MsaPlan>.Register(e => e.PublicErrand);
        public double? PublicErrand
        {
            get { return GetProperty(PublicErrandProperty); }
            set { SetProperty(PublicErrandProperty, value); }
        }

        /// <summary>
        /// JudgeQty accepts zero through MinValue(0), while MeasureQty below requires at least one;
        /// SampleQty is Required but has no lower bound declared here.
        /// </summary>
        [Required]
        [MinValue(0)]
        [Label("评价人数")]
        public static readonly Property<Int32> JudgeQtyProperty = P<MsaPlan>.Register(e => e.JudgeQty);
        public Int32 JudgeQty
        {
            get { return GetProperty(JudgeQtyProperty); }
            set { SetProperty(JudgeQtyProperty, value); }
        }

        [Required]
        [Label("样本数")]
        public static readonly Property<Int32> SampleQtyProperty = P<MsaPlan>.Register(e => e.SampleQty);
        public Int32 SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }

        [Required]
        [MinValue(1)]
        [Label("测量次数")]
        public static readonly Property<Int32> MeasureQtyProperty = P<MsaPlan>.Register(e => e.MeasureQty);
        public Int32 MeasureQty
        {
            get { return GetProperty(MeasureQtyProperty); }
            set { SetProperty(MeasureQtyProperty, value); }
        }

        /// <summary>
        /// DefaultInspectCol is a non-nullable int with no validation attribute, so any column
        /// index is accepted at this level.
        /// </summary>
        [Label("默认观测值列")]
        public static readonly Property<Int32> DefaultInspectColProperty = P<MsaPlan>.Register(e => e.DefaultInspectCol);
        public Int32 DefaultInspectCol
        {
            get { return GetProperty(DefaultInspectColProperty); }
            set { SetProperty(DefaultInspectColProperty, value); }
        }

        [Label("过程变差")]
        public static readonly Property<double?> ProcessVariationProperty = P<MsaPlan>.Register(e => e.ProcessVariation);
        public double? ProcessVariation
        {
            get { return GetProperty(ProcessVariationProperty); }
            set { SetProperty(ProcessVariationProperty, value); }
        }

        /// <summary>
        /// ConfidenceDegree is a percentage bounded from 0 through 100 inclusive, so 95 means 95
        /// percent; a value of 0.95 would also pass the range check, but it would mean less than
        /// one percent.
        /// </summary>
        [Required]
        [MinValue(0)]
        [MaxValue(100)]
        [Label("置信度（%）")]
        public static readonly Property<double> ConfidenceDegreeProperty = P<MsaPlan>.Register(e => e.ConfidenceDegree);
        public double ConfidenceDegree
        {
            get { return GetProperty(ConfidenceDegreeProperty); }
            set { SetProperty(ConfidenceDegreeProperty, value); }
        }

        /// <summary>
        /// HistogramGroups is optional, and MinValue(1) sets one group as the lowest count it
        /// accepts.
        /// </summary>
        [MinValue(1)]
        [Label("直方图组数")]
        public static readonly Property<Int32?> HistogramGroupsProperty = P<MsaPlan>.Register(e => e.HistogramGroups);
        public Int32? HistogramGroups
        {
            get { return GetProperty(HistogramGroupsProperty); }
            set { SetProperty(HistogramGroupsProperty, value); }
        }

        /// <summary>
        /// The start time is a non-nullable DateTime. The end time is nullable yet Required, so an
        /// end must still be supplied even though its type admits null.
        /// </summary>
        [Required]
        [Label("计划开始时间")]
        public static readonly Property<DateTime> PlanStartTimeProperty = P<MsaPlan>.Register(e => e.PlanStartTime);
        public DateTime PlanStartTime
        {
            get { return GetProperty(PlanStartTimeProperty); }
            set { SetProperty(PlanStartTimeProperty, value); }
        }

        [Required]
        [Label("计划结束时间")]
        public static readonly Property<DateTime?> PlanEndTimeProperty = P<MsaPlan>.Register(e => e.PlanEndTime);
        public DateTime? PlanEndTime
        {
            get { return GetProperty(PlanEndTimeProperty); }
            set { SetProperty(PlanEndTimeProperty, value); }
        }

        /// <summary>
        /// Period is required and must be at least 1.
        /// </summary>
        [Required]
        [MinValue(1)]
        [Label("1次/周期")]
        public static readonly Property<Int32> PeriodProperty = P<MsaPlan>.Register(e => e.Period);
        public Int32 Period
        {
            get { return GetProperty(PeriodProperty); }
            set { SetProperty(PeriodProperty, value); }
        }

        /// <summary>
        /// Required references use a non-nullable double id whose getter casts the stored id with
        /// (double). The entity property registered against that id through RegisterRef exposes the
        /// same reference as an MsaConst object.
        /// </summary>
        [Required]
        public static readonly IRefIdProperty MsaConstIdProperty = P<MsaPlan>.RegisterRefId(e => e.MsaConstId, ReferenceType.Normal);
        public double MsaConstId
        {
            get { return (double)GetRefId(MsaConstIdProperty); }
            set { SetRefId(MsaConstIdProperty, value); }
        }
        public static readonly RefEntityProperty<MsaConst> MsaConstProperty = P<MsaPlan>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);
        public MsaConst MsaConst
        {
            get { return GetRefEntity(MsaConstProperty); }
            set { SetRefEntity(MsaConstProperty, value); }
        }

        /// <summary>
        /// AnalysisMethod is a nullable enum with no Required rule, like TvCalMethod at the end of
        /// the class, whereas EstimateType below is a non-nullable enum.
        /// </summary>
        [Label("分析方法")]
        public static readonly Property<AnalysisMethod?> AnalysisMethodProperty = P<MsaPlan>.Register(e => e.AnalysisMethod);
        public AnalysisMethod? AnalysisMethod
        {
            get { return GetProperty(AnalysisMethodProperty); }
            set { SetProperty(AnalysisMethodProperty, value); }
        }

        [Label("标准差估计")]
        public static readonly Property<EstimateType> EstimateTypeProperty = P<MsaPlan>.Register(e => e.EstimateType);
        public EstimateType EstimateType
        {
            get { return GetProperty(EstimateTypeProperty); }
            set { SetProperty(EstimateTypeProperty, value); }
        }

        /// <summary>
        /// Unit is the only optional reference. Its id is double? and goes through GetRefNullableId
        /// and SetRefNullableId, so a plan may be saved without a unit.
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<MsaPlan>.RegisterRefId(e => e.UnitId, ReferenceType.Normal);
        public double? UnitId
        {
            get { return (double?)GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }
        public static readonly RefEntityProperty<Unit> UnitProperty = P<MsaPlan>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// MsaType is a required non-nullable enum; MsaPlanPeriodType after it is nullable but also
        /// marked Required.
        /// </summary>
        [Required]
        [Label("MSA类型")]
        public static readonly Property<MsaType> MsaTypeProperty = P<MsaPlan>.Register(e => e.MsaType);
        public MsaType MsaType
        {
            get { return GetProperty(MsaTypeProperty); }
            set { SetProperty(MsaTypeProperty, value); }
        }

        [Required]
        [Label("周期类型")]
        public static readonly Property<MsaPlanPeriodType?> MsaPlanPeriodTypeProperty = P<MsaPlan>.Register(e => e.MsaPlanPeriodType);
        public MsaPlanPeriodType? MsaPlanPeriodType
        {
            get { return GetProperty(MsaPlanPeriodTypeProperty); }
            set { SetProperty(MsaPlanPeriodTypeProperty, value); }
        }

        /// <summary>
        /// The gauge account reference is required, and both read-only view properties below read
        /// their values through it.
        /// </summary>
        [Required]
        [Label("量具编号")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<MsaPlan>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<MsaPlan>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// EquipAccountName has only a getter. RegisterView derives it from the path
        /// EquipAccount.Name, so it changes by pointing the plan at another account, not by
        /// assignment.
        /// </summary>
        [Label("量具名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<MsaPlan>.RegisterView(e => e.EquipAccountName, p => p.EquipAccount.Name);
        public String EquipAccountName
        {
            get { return GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// EquipAccountSpecifica follows the longer path
        /// EquipAccount.EquipModel.EquipType.TypeCode, so it shows the type code of the account's
        /// equipment type rather than a field stored on the account itself.
        /// </summary>
        [Label("量具规格")]
        public static readonly Property<string> EquipAccountSpecificaProperty = P<MsaPlan>.RegisterView(e => e.EquipAccountSpecifica, p => p.EquipAccount.EquipModel.EquipType.TypeCode);
        public String EquipAccountSpecifica
        {
            get { return GetProperty(EquipAccountSpecificaProperty); }
        }

        [Required]
        [Label("分析维度")]
        public static readonly Property<AnalysisDimension?> AnalysisDimensionProperty = P<MsaPlan>.Register(e => e.AnalysisDimension);
        public AnalysisDimension? AnalysisDimension
        {
            get { return GetProperty(AnalysisDimensionProperty); }
            set { SetProperty(AnalysisDimensionProperty, value); }
        }

        /// <summary>
        /// The person on duty and the judge rule below are both required references, built the same
        /// way as MsaConst: a double id plus a paired entity property.
        /// </summary>
        [Required]
        public static readonly IRefIdProperty PersonOnDutyIdProperty = P<MsaPlan>.RegisterRefId(e => e.PersonOnDutyId, ReferenceType.Normal);
        public double PersonOnDutyId
        {
            get { return (double)GetRefId(PersonOnDutyIdProperty); }
            set { SetRefId(PersonOnDutyIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> PersonOnDutyProperty = P<MsaPlan>.RegisterRef(e => e.PersonOnDuty, PersonOnDutyIdProperty);
        public Employee PersonOnDuty
        {
            get { return GetRefEntity(PersonOnDutyProperty); }
            set { SetRefEntity(PersonOnDutyProperty, value); }
        }

        [Required]
        public static readonly IRefIdProperty MsaJudgeRuleIdProperty = P<MsaPlan>.RegisterRefId(e => e.MsaJudgeRuleId, ReferenceType.Normal);
        public double MsaJudgeRuleId
        {
            get { return (double)GetRefId(MsaJudgeRuleIdProperty); }
            set { SetRefId(MsaJudgeRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<MsaJudgeRule> MsaJudgeRuleProperty = P<MsaPlan>.RegisterRef(e => e.MsaJudgeRule, MsaJudgeRuleIdProperty);
        public MsaJudgeRule MsaJudgeRule
        {
            get { return GetRefEntity(MsaJudgeRuleProperty); }
            set { SetRefEntity(MsaJudgeRuleProperty, value); }
        }
        /// <summary>
        /// VerifierList is registered with RegisterList and read through GetLazyList. Because it
        /// has no setter, callers work with the returned EntityList of PlanVerifier rather than
        /// assigning a new list.
        /// </summary>
        public static readonly ListProperty<EntityList<PlanVerifier>> VerifierListProperty = P<MsaPlan>.RegisterList(e => e.VerifierList);
        public EntityList<PlanVerifier> VerifierList
        {
            get { return GetLazyList(VerifierListProperty); }
        }

        /// <summary>
        /// IsPlanGenerated is a plain flag with no validation; nothing in this class sets or reads
        /// it.
        /// </summary>
        [Label("已生成计划")]
        public static readonly Property<bool> IsPlanGeneratedProperty = P<MsaPlan>.Register(e => e.IsPlanGenerated);
        public bool IsPlanGenerated
        {
            get { return GetProperty(IsPlanGeneratedProperty); }
            set { SetProperty(IsPlanGeneratedProperty, value); }
        }

        [Label("TV计算方式")]
        public static readonly Property<TvCalMethod?> TvCalMethodProperty = P<MsaPlan>.Register(e => e.TvCalMethod);
        public TvCalMethod? TvCalMethod
        {
            get { return GetProperty(TvCalMethodProperty); }
            set { SetProperty(TvCalMethodProperty, value); }
        }
    }

    /// <summary>
    /// MsaPlanConfig is internal and supplies the metadata for MsaPlan by deriving from
    /// EntityConfig&lt;MsaPlan&gt;.
    /// </summary>
    internal class MsaPlanConfig : EntityConfig<MsaPlan>
    {
        /// <summary>
        /// ConfigMeta maps the entity to the MSA_PLAN table and calls MapAllProperties, so the
        /// properties registered above are mapped without being listed one by one. EnablePhantoms
        /// is then switched on for the same metadata.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_PLAN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
