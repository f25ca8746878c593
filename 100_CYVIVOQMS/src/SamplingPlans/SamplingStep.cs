/*
 * Defines one sampling step record: a code and name, a sampling method with accept and reject
 * counts and a sample quantity, and optional links to a transfer rule, an AQL entry and a sampling
 * plan. Each value lives in a registered managed property, and every public property reads or
 * writes it through GetProperty/SetProperty or the reference helpers rather than through a backing
 * field. Display-only text such as the plan code, AQL and stringency is pulled through the linked
 * entities by view properties, which have no setter. Which fields must be filled depends on
 * SamplingMethod, and the rules in SamplingStepConfig check this.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.QMS;

namespace CYVIVO.QMS.SamplingPlans
{
    
    /// <summary>
    /// 抽样过程
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("抽样过程")]//SamplingStep
    [DisplayMember(nameof(Code))]
    public class SamplingStep : DataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SamplingStep()
        {
            // A new step starts as full sampling with Ac 0, Re 1 and one sample. Re therefore
            // already exceeds Ac by exactly one, and Ac already meets its minimum of 0, if the
            // method is later switched to Percent or Fixed.
            int one = 1;
            this.SamplingMethod = SamplingMethod.Full;
            decimal zero = 0;
            this.Ac = zero;
            this.Re = one;
            this.SampleQty = one;
            // Clearing the AQL id and the transfer rule leaves the step without those links. That
            // is accepted only while SamplingMethod is not Plan, because the Plan check demands
            // both an AQL id and a plan id.
            this.SamplingAqlId = null;
            this.TransferRule = null;
        }
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SamplingStep>.Register(e => e.Code);
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("名称")]
        public static readonly Property<string> DescriptionProperty = P<SamplingStep>.Register(e => e.Description);
        public string Description
        {
            get { return this.GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Ac
        /// </summary>
        [Label("Ac")]
        [MinValue(0)]
        public static readonly Property<decimal?> AcProperty = P<SamplingStep>.Register(e => e.Ac);
        /// <summary>
        /// Ac is nullable, so a blank value can be stored. For Percent and Fixed steps,
        /// SamplingStepConfig rejects a null Ac and requires Re to be exactly Ac plus one; for
        /// example, Ac 2 needs Re 3.
        /// </summary>
        public decimal? Ac
        {
            get { return this.GetProperty(AcProperty); }
            set { this.SetProperty(AcProperty, value); }
        }

        /// <summary>
        /// Re
        /// </summary>
        [Label("Re")]
        [MinValue(0)]
        public static readonly Property<decimal?> ReProperty = P<SamplingStep>.Register(e => e.Re);
        public decimal? Re
        {
            get { return this.GetProperty(ReProperty); }
            set { this.SetProperty(ReProperty, value); }
        }

        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        public static readonly Property<decimal?> SampleQtyProperty = P<SamplingStep>.Register(e => e.SampleQty);
        /// <summary>
        /// Its meaning depends on SamplingMethod. Under Fixed it must be a positive whole number of
        /// samples. Under Percent it is a fraction with 0 &lt; value &lt;= 1, so 0.1 means 10
        /// percent and 1.5 is rejected.
        /// </summary>
        public decimal? SampleQty
        {
            get { return this.GetProperty(SampleQtyProperty); }
            set { this.SetProperty(SampleQtyProperty, value); }
        }

        /// <summary>
        /// 是否支持周期
        /// </summary>
        [Label("是否支持周期")]
        public static readonly Property<bool> IsSupportCycleProperty = P<SamplingStep>.Register(e => e.IsSupportCycle);
        public bool IsSupportCycle
        {
            get { return this.GetProperty(IsSupportCycleProperty); }
            set { this.SetProperty(IsSupportCycleProperty, value); }
        }
        /// <summary>
        /// 抽样类型
        /// </summary>
        [Label("抽样类型")]
        public static readonly Property<SamplingMethod> SamplingMethodProperty = P<SamplingStep>.Register(e => e.SamplingMethod);
        public SamplingMethod SamplingMethod
        {
            get { return this.GetProperty(SamplingMethodProperty); }
            set { this.SetProperty(SamplingMethodProperty, value); }
        }
        /// <summary>
        /// 拒检不良率
        /// </summary>
        [Label("拒检不良率(%)")]
        [MinValue(0)]
        public static readonly Property<decimal?> RefuseInspFailScaleProperty = P<SamplingStep>.Register(e => e.RefuseInspFailScale);
        /// <summary>
        /// It is nullable and bounded only from below by MinValue(0); no upper limit is declared
        /// here.
        /// </summary>
        public decimal? RefuseInspFailScale
        {
            get { return this.GetProperty(RefuseInspFailScaleProperty); }
            set { this.SetProperty(RefuseInspFailScaleProperty, value); }
        }

        /// <summary>
        /// 抽样转移规则
        /// </summary>
        [Label("抽样转移规则")]
        public static readonly IRefIdProperty TransferRuleIdProperty = P<SamplingStep>
            .RegisterRefId(e => e.TransferRuleId, ReferenceType.Normal);
        /// <summary>
        /// This is the nullable id half of the transfer-rule reference. ReferenceType.Normal lets
        /// it stay null, unlike the Required reference in SamplingValue.
        /// </summary>
        public double? TransferRuleId
        {
            get { return this.GetRefNullableId<double>(TransferRuleIdProperty); }
            set { this.SetRefNullableId(TransferRuleIdProperty, value); }
        }

        /// <summary>
        /// The entity property is registered against TransferRuleIdProperty, so TransferRule and
        /// TransferRuleId describe the same link: one holds the loaded entity and the other holds
        /// its key.
        /// </summary>
        public static readonly RefEntityProperty<TransferRule> TransferRuleProperty = P<SamplingStep>
            .RegisterRef(e => e.TransferRule, TransferRuleIdProperty);
        public TransferRule TransferRule
        {
            get { return this.GetRefEntity(TransferRuleProperty); }
            set { this.SetRefEntity(TransferRuleProperty, value); }
        }

        /// <summary>
        /// 抽样AQL
        /// </summary>
        [Label("抽样AQL")]
        public static readonly IRefIdProperty SamplingAqlIdProperty = P<SamplingStep>
            .RegisterRefId(e => e.SamplingAqlId, ReferenceType.Normal);
        /// <summary>
        /// SamplingStepConfig requires this id only when SamplingMethod is Plan, together with
        /// SamplingPlanId. Other methods accept it as null.
        /// </summary>
        public double? SamplingAqlId
        {
            get { return this.GetRefNullableId<double>(SamplingAqlIdProperty); }
            set { this.SetRefNullableId(SamplingAqlIdProperty, value); }
        }

        public static readonly RefEntityProperty<SamplingAql> SamplingAqlProperty = P<SamplingStep>
            .RegisterRef(e => e.SamplingAql, SamplingAqlIdProperty);
        public SamplingAql SamplingAql
        {
            get { return this.GetRefEntity(SamplingAqlProperty); }
            set { this.SetRefEntity(SamplingAqlProperty, value); }
        }

        /// <summary>
        /// 抽样方案
        /// </summary>
        [Label("抽样方案")]
        public static readonly IRefIdProperty SamplingPlanIdProperty = P<SamplingStep>
            .RegisterRefId(e => e.SamplingPlanId, ReferenceType.Normal);
        public double? SamplingPlanId
        {
            get { return this.GetRefNullableId<double>(SamplingPlanIdProperty); }
            set { this.SetRefNullableId(SamplingPlanIdProperty, value); }
        }

        public static readonly RefEntityProperty<SamplingPlan> SamplingPlanProperty = P<SamplingStep>
            .RegisterRef(e => e.SamplingPlan, SamplingPlanIdProperty);
        public SamplingPlan SamplingPlan
        {
            get { return this.GetRefEntity(SamplingPlanProperty); }
            set { this.SetRefEntity(SamplingPlanProperty, value); }
        }

        /// <summary>
        /// 抽样转移规则
        /// </summary>
        [Label("抽样转移规则")]
        public static readonly Property<string> TransferRuleCodeProperty = P<SamplingStep>
            .RegisterView(e => e.TransferRuleCode, p => p.TransferRule.Code);
        /// <summary>
        /// This view property has no setter. Its value comes from the path TransferRule.Code, so it
        /// changes when TransferRule is pointed at another rule, not by assignment.
        /// </summary>
        public string TransferRuleCode
        {
            get { return this.GetProperty(TransferRuleCodeProperty); }
        }

        /// <summary>
        /// 抽样方案
        /// </summary>
        [Label("抽样方案")]
        public static readonly Property<string> SamplingPlanCodeProperty = P<SamplingStep>
            .RegisterView(e => e.SamplingPlanCode, p => p.SamplingPlan.Code);
        public string SamplingPlanCode
        {
            get { return this.GetProperty(SamplingPlanCodeProperty); }
        }

        /// <summary>
        /// 抽样方式
        /// </summary>
        [Label("抽样方式")]
        public static readonly Property<string> SamplingModeProperty = P<SamplingStep>.
            RegisterView(e => e.SamplingMode, p => p.SamplingAql.SamplingMode);
        /// <summary>
        /// This property and the two view properties after it all read through SamplingAql. They
        /// therefore follow whichever AQL entry SamplingAqlId refers to.
        /// </summary>
        public string SamplingMode
        {
            get { return this.GetProperty(SamplingModeProperty); }
        }

        /// <summary>
        /// 严格度
        /// </summary>
        [Label("严格度")]
        public static readonly Property<InspStringency> SamplingStringencyProperty = P<SamplingStep>.
            RegisterView(e => e.SamplingStringency, p => p.SamplingAql.Stringency);
        public InspStringency SamplingStringency
        {
            get { return this.GetProperty(SamplingStringencyProperty); }
        }

        /// <summary>
        /// AQL
        /// </summary>
        [Label("AQL")]
        public static readonly Property<string> SamplingAqlAqlProperty = P<SamplingStep>.
            RegisterView(e => e.SamplingAqlAql, p => p.SamplingAql.Aql);
        public string SamplingAqlAql
        {
            get { return this.GetProperty(SamplingAqlAqlProperty); }
        }
    }
}
