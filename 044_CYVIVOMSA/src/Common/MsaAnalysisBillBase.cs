/*
 * Declares the root entity that holds the shared header of an MSA analysis bill. This covers its
 * number, cancel reason, result, status, method, plan time and precision, plus links to a plan, an
 * employee, calculation constants, a judge rule, an equipment account and a unit. Each value is a
 * static registered property with a wrapper that reads and writes through GetProperty/SetProperty,
 * or through GetRefId/SetRefId and GetRefEntity/SetRefEntity for links, so the class declares no
 * backing fields. Each link is a pair: an id property and an entity property registered on that
 * id. The read-only properties at the end are registered with a navigation path and have no
 * setter.
 */
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MSA.Algorithms;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.Plans;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.MSA.Common
{
    /// <summary>
    /// 分析单据基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("MSA分析单据基类")]
    public class MsaAnalysisBillBase : DataEntity
    {
        /// <summary>
        /// Bill number, a plain string with no length attribute, unlike CancelReason below.
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<MsaAnalysisBillBase>.Register(e => e.No);

        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// MaxLength caps the cancel reason at 1000 characters.
        /// </summary>
        [MaxLength(1000)]
        [Label("取消原因")]
        public static readonly Property<string> CancelReasonProperty = P<MsaAnalysisBillBase>.Register(e => e.CancelReason);

        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { SetProperty(CancelReasonProperty, value); }
        }

        /// <summary>
        /// Id side of the plan link; MsaPlanProperty below is registered on this id property,
        /// pairing the two members.
        /// </summary>
        public static readonly IRefIdProperty MsaPlanIdProperty = P<MsaAnalysisBillBase>.RegisterRefId(e => e.MsaPlanId, ReferenceType.Normal);

        public double MsaPlanId
        {
            // The id is cast to double, the id type used by every link in this class except
            // UnitId, which alone uses the nullable getter and setter.
            get { return (double)GetRefId(MsaPlanIdProperty); }
            set { SetRefId(MsaPlanIdProperty, value); }
        }

        public static readonly RefEntityProperty<MsaPlan> MsaPlanProperty = P<MsaAnalysisBillBase>.RegisterRef(e => e.MsaPlan, MsaPlanIdProperty);

        public MsaPlan MsaPlan
        {
            get { return GetRefEntity(MsaPlanProperty); }
            set { SetRefEntity(MsaPlanProperty, value); }
        }

        [Label("责任人")]
        public static readonly IRefIdProperty PersonOnDutyIdProperty = P<MsaAnalysisBillBase>.RegisterRefId(e => e.PersonOnDutyId, ReferenceType.Normal);

        public double PersonOnDutyId
        {
            get { return (double)GetRefId(PersonOnDutyIdProperty); }
            set { SetRefId(PersonOnDutyIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> PersonOnDutyProperty = P<MsaAnalysisBillBase>.RegisterRef(e => e.PersonOnDuty, PersonOnDutyIdProperty);

        public Employee PersonOnDuty
        {
            get { return GetRefEntity(PersonOnDutyProperty); }
            set { SetRefEntity(PersonOnDutyProperty, value); }
        }

        [Label("计算参数")]
        public static readonly IRefIdProperty MsaConstIdProperty = P<MsaAnalysisBillBase>.RegisterRefId(e => e.MsaConstId, ReferenceType.Normal);

        public double MsaConstId
        {
            get { return (double)GetRefId(MsaConstIdProperty); }
            set { SetRefId(MsaConstIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.MSA.Const.MsaConst> MsaConstProperty = P<MsaAnalysisBillBase>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);

        public CYVIVO.MSA.Const.MsaConst MsaConst
        {
            get { return GetRefEntity(MsaConstProperty); }
            set { SetRefEntity(MsaConstProperty, value); }
        }

        [Label("判定规则")]
        public static readonly IRefIdProperty MsaJudgeRuleIdProperty = P<MsaAnalysisBillBase>.RegisterRefId(e => e.MsaJudgeRuleId, ReferenceType.Normal);

        public double MsaJudgeRuleId
        {
            get { return (double)GetRefId(MsaJudgeRuleIdProperty); }
            set { SetRefId(MsaJudgeRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.MSA.JudgeRules.MsaJudgeRule> MsaJudgeRuleProperty = P<MsaAnalysisBillBase>.RegisterRef(e => e.MsaJudgeRule, MsaJudgeRuleIdProperty);

        public CYVIVO.MSA.JudgeRules.MsaJudgeRule MsaJudgeRule
        {
            get { return GetRefEntity(MsaJudgeRuleProperty); }
            set { SetRefEntity(MsaJudgeRuleProperty, value); }
        }

        [Label("量具编号")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<MsaAnalysisBillBase>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);

        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<MsaAnalysisBillBase>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        [Label("分析结果")]
        public static readonly Property<AnalysisResult?> AnalysisResultProperty = P<MsaAnalysisBillBase>.Register(e => e.AnalysisResult);

        public AnalysisResult? AnalysisResult
        {
            get { return GetProperty(AnalysisResultProperty); }
            set { SetProperty(AnalysisResultProperty, value); }
        }

        [Label("分析状态")]
        public static readonly Property<AnalysisStatus> AnalysisStatusProperty = P<MsaAnalysisBillBase>.Register(e => e.AnalysisStatus);

        public AnalysisStatus AnalysisStatus
        {
            get { return GetProperty(AnalysisStatusProperty); }
            set { SetProperty(AnalysisStatusProperty, value); }
        }

        /// <summary>
        /// This is the only optional link in the bill: its id is a double? read and written through
        /// GetRefNullableId/SetRefNullableId.
        /// </summary>
        public static readonly IRefIdProperty UnitIdProperty = P<MsaAnalysisBillBase>.RegisterRefId(e => e.UnitId, ReferenceType.Normal);

        public double? UnitId
        {
            get { return (double?)GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }

        public static readonly RefEntityProperty<Unit> UnitProperty = P<MsaAnalysisBillBase>.RegisterRef(e => e.Unit, UnitIdProperty);

        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        [Label("分析方法")]
        public static readonly Property<AnalysisMethod> AnalysisMethodProperty = P<MsaAnalysisBillBase>.Register(e => e.AnalysisMethod);

        public AnalysisMethod AnalysisMethod
        {
            get { return GetProperty(AnalysisMethodProperty); }
            set { SetProperty(AnalysisMethodProperty, value); }
        }

        /// <summary>
        /// Required here and MaxLength on CancelReason are the only validation attributes on this
        /// bill.
        /// </summary>
        [Label("计划开始时间")]
        [Required]
        public static readonly Property<DateTime> PlanTimeProperty = P<MsaAnalysisBillBase>.Register(e => e.PlanTime);

        public DateTime PlanTime
        {
            get { return GetProperty(PlanTimeProperty); }
            set { SetProperty(PlanTimeProperty, value); }
        }

        [Label("量具精度")]
        public static readonly Property<double?> PrecisionProperty = P<MsaAnalysisBillBase>.Register(e => e.Precision);

        public double? Precision
        {
            get { return GetProperty(PrecisionProperty); }
            set { SetProperty(PrecisionProperty, value); }
        }

        [Label("样本名称")]
        public static readonly Property<string> SampleNameProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.SampleName, p => p.MsaPlan.SampleName);

        public string SampleName
        {
            get { return GetProperty(SampleNameProperty); }
        }

        [Label("判异规则")]
        public static readonly Property<string> MsaJudgeRuleNameProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.MsaJudgeRuleName, p => p.MsaPlan.MsaJudgeRule.Name);

        public string MsaJudgeRuleName
        {
            get { return GetProperty(MsaJudgeRuleNameProperty); }
        }

        [Label("计算参数")]
        public static readonly Property<string> MsaConstNameProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.MsaConstName, p => p.MsaPlan.MsaConst.Name);

        public string MsaConstName
        {
            get { return GetProperty(MsaConstNameProperty); }
        }

        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.UnitName, p => p.Unit.Name);

        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }

        [Label("责任人")]
        public static readonly Property<string> PersonOnDutyNameProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.PersonOnDutyName, p => p.MsaPlan.PersonOnDuty.Name);

        public string PersonOnDutyName
        {
            get { return GetProperty(PersonOnDutyNameProperty); }
        }

        [Label("量具编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.EquipAccountCode, p => p.EquipAccount.Code);

        public string EquipAccountCode
        {
            get { return GetProperty(EquipAccountCodeProperty); }
        }

        [Label("量具名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.EquipAccountName, p => p.EquipAccount.Name);

        public string EquipAccountName
        {
            get { return GetProperty(EquipAccountNameProperty); }
        }

        [Label("量具规格")]
        public static readonly Property<string> EquipAccountSpecificaProperty = P<MsaAnalysisBillBase>.RegisterView(e => e.EquipAccountSpecifica, p => p.EquipAccount.EquipModel.EquipType.TypeCode);

        public string EquipAccountSpecifica
        {
            get { return GetProperty(EquipAccountSpecificaProperty); }
        }
    }
}
