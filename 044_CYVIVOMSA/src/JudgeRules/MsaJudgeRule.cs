/*
 * Defines a stored rule record that switches eight control-chart style checks on or off, each with
 * an integer K, plus a list of MsaRuleRepeatability child rows. MsaJudgeRuleConfig maps every
 * registered property to the MSA_RULE table. MsaJudgeRuleController builds a code string from the
 * number rule found in this entity's configuration. Eight property rules each report a broken rule
 * when a switch is on but its K is null. ValueRule runs on created and modified records and checks
 * that each child row has the values its ScopeCompareType needs.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.MSA.JudgeRules
{
    #region 实体对象
    /// <summary>
    /// MSA判定规则
    /// </summary>    
    [RootEntity]
    [CriteriaQuery]
    [Label("MSA判定规则")]
    [DisplayMember("Name")]
    [EntityWithConfig(
        typeof(NoConfig),
        "MSA判定规则编号配置信息", 
        "MSA判定规则编号配置"
    )]
    [Serializable]
    public class MsaJudgeRule : DataEntity
    {
        /// <summary>
        /// 规则编码：编码
        /// </summary>
        [Label("规则编码")]
        public static readonly Property<string> CodeProperty = P<MsaJudgeRule>.Register(e => e.Code);
        /// <summary>
        /// Code has no Required or NotDuplicate attribute, unlike Name; GetMsaCode below is what
        /// produces a value for it from the configured number rule.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 规则名称：名称
        /// </summary>
        [Label("规则名称")]
        [NotDuplicate]
        [Required]
        public static readonly Property<string> NameProperty = P<MsaJudgeRule>.Register(e => e.Name);
        /// <summary>
        /// Name carries both Required and NotDuplicate. It is also the DisplayMember named on the
        /// class, so it is the text shown for a rule.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }


        /// <summary>
        /// 1个点，距离中心线距离大于K个标准差
        /// </summary>
        [Label("1个点，距离中心线距离大于K个标准差")]
        public static readonly Property<bool> OutOfControlLineProperty = P<MsaJudgeRule>.Register(e => e.OutOfControlLine);
        /// <summary>
        /// OutOfControlLine is the first of eight plain bool switches, so each defaults to false.
        /// Every switch has a nullable partner K property declared further down, and a matching
        /// SetRule...K class at the end of the file ties the two together.
        /// </summary>
        public bool OutOfControlLine
        {
            get { return this.GetProperty(OutOfControlLineProperty); }
            set { this.SetProperty(OutOfControlLineProperty, value); }
        }

        /// <summary>
        /// 连续K点，在中心线的同侧
        /// </summary>
        [Label("连续K点，在中心线的同侧")]
        public static readonly Property<bool> ContinuousSideOfCenterLineProperty = P<MsaJudgeRule>.Register(e => e.ContinuousSideOfCenterLine);
        public bool ContinuousSideOfCenterLine
        {
            get { return this.GetProperty(ContinuousSideOfCenterLineProperty); }
            set { this.SetProperty(ContinuousSideOfCenterLineProperty, value); }
        }

        /// <summary>
        /// 连续K点，连续递增或递减
        /// </summary>
        [Label("连续K点，连续递增或递减")]
        public static readonly Property<bool> ContinuousUpOrDownProperty = P<MsaJudgeRule>.Register(e => e.ContinuousUpOrDown);
        public bool ContinuousUpOrDown
        {
            get { return this.GetProperty(ContinuousUpOrDownProperty); }
            set { this.SetProperty(ContinuousUpOrDownProperty, value); }
        }

        ///<summary>
        /// 连续K点，上下交错
        /// </summary>
        [Label("连续K点，上下交错")]
        public static readonly Property<bool> ContinuousStaggeredProperty = P<MsaJudgeRule>.Register(e => e.ContinuousStaggered);
        public bool ContinuousStaggered
        {
            get { return this.GetProperty(ContinuousStaggeredProperty); }
            set { this.SetProperty(ContinuousStaggeredProperty, value); }
        }

        ///<summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        [Label("K+1 个点中有K个点，距离中心线（同侧）大于2个标准差")]
        public static readonly Property<bool> SideInAProperty = P<MsaJudgeRule>.Register(e => e.SideInA);
        /// <summary>
        /// SideInA pairs with SideInAK, and SideOutC pairs with SideOutCK; the labels use K+1
        /// points as the window size.
        /// </summary>
        public bool SideInA
        {
            get { return GetProperty(SideInAProperty); }
            set { this.SetProperty(SideInAProperty, value); }
        }


        /// <summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        [Label("K+1 个点中有K个点，距离中心线（同侧）大于1个标准差")]
        public static readonly Property<bool> SideOutCProperty = P<MsaJudgeRule>.Register(e => e.SideOutC);
        public bool SideOutC
        {
            get { return GetProperty(SideOutCProperty); }
            set { this.SetProperty(SideOutCProperty, value); }
        }

        /// <summary>
        /// 连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        [Label("连续K点，距离中心线（任一侧）1个标准差以内")]
        public static readonly Property<bool> ContinuousSideInCProperty = P<MsaJudgeRule>.Register(e => e.ContinuousSideInC);
        public bool ContinuousSideInC
        {
            get { return GetProperty(ContinuousSideInCProperty); }
            set { this.SetProperty(ContinuousSideInCProperty, value); }
        }


        /// <summary>
        /// 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        [Label("连续K点，距离中心线（任一侧）大于1个标准差")]
        public static readonly Property<bool> ContinuousSideOutCProperty = P<MsaJudgeRule>.Register(e => e.ContinuousSideOutC);
        public bool ContinuousSideOutC
        {
            get { return GetProperty(ContinuousSideOutCProperty); }
            set { this.SetProperty(ContinuousSideOutCProperty, value); }
        }

        /// <summary>
        /// 1个点，距离中心线距离大于K个标准差
        /// </summary>
        [Label("K值 1个点，距离中心线距离大于K个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> OutOfControlLineKProperty = P<MsaJudgeRule>.Register(e => e.OutOfControlLineK);
        /// <summary>
        /// A K value may stay null while its switch is off; MinValue(1) and MaxValue(100) bound a
        /// value that is set. For example, OutOfControlLine = true with OutOfControlLineK = 3
        /// passes SetRuleOutOfControlLineK, while the same switch with K = null is reported as
        /// broken.
        /// </summary>
        public int? OutOfControlLineK
        {
            get { return GetProperty(OutOfControlLineKProperty); }
            set { this.SetProperty(OutOfControlLineKProperty, value); }
        }

        /// <summary>
        /// 连续K点，在中心线的同侧
        /// </summary>
        [Label("K值 连续K点，在中心线的同侧")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousSideCenterLineKProperty = P<MsaJudgeRule>.Register(e => e.ContinuousSideCenterLineK);
        /// <summary>
        /// ContinuousSideCenterLineK is the partner of ContinuousSideOfCenterLine despite the
        /// shorter name. SetRuleContinuousSideOfCenterLineK reads the switch and checks this
        /// property.
        /// </summary>
        public int? ContinuousSideCenterLineK
        {
            get { return GetProperty(ContinuousSideCenterLineKProperty); }
            set { this.SetProperty(ContinuousSideCenterLineKProperty, value); }
        }

        /// <summary>
        /// 连续K点，连续递增或递减
        /// </summary>
        [Label("K值 连续K点，连续递增或递减")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousUpOrDownKProperty = P<MsaJudgeRule>.Register(e => e.ContinuousUpOrDownK);
        public int? ContinuousUpOrDownK
        {
            get { return GetProperty(ContinuousUpOrDownKProperty); }
            set { this.SetProperty(ContinuousUpOrDownKProperty, value); }
        }

        ///<summary>
        /// 连续K点，上下交错
        /// </summary>
        [Label("K值 连续K点，上下交错")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousStaggeredKProperty = P<MsaJudgeRule>.Register(e => e.ContinuousStaggeredK);
        public int? ContinuousStaggeredK
        {
            get { return GetProperty(ContinuousStaggeredKProperty); }
            set { this.SetProperty(ContinuousStaggeredKProperty, value); }
        }

        ///<summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        [Label("K值 K+1 个点中有K个点，距离中心线（同侧）大于2个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> SideInAKProperty = P<MsaJudgeRule>.Register(e => e.SideInAK);
        public int? SideInAK
        {
            get { return GetProperty(SideInAKProperty); }
            set { this.SetProperty(SideInAKProperty, value); }
        }


        /// <summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        [Label("K值 K+1 个点中有K个点，距离中心线（同侧）大于1个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> SideOutCKProperty = P<MsaJudgeRule>.Register(e => e.SideOutCK);
        public int? SideOutCK
        {
            get { return GetProperty(SideOutCKProperty); }
            set { this.SetProperty(SideOutCKProperty, value); }
        }

        /// <summary>
        /// 连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        [Label("K值 连续K点，距离中心线（任一侧）1个标准差以内")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousSideInCKProperty = P<MsaJudgeRule>.Register(e => e.ContinuousSideInCK);
        public int? ContinuousSideInCK
        {
            get { return GetProperty(ContinuousSideInCKProperty); }
            set { this.SetProperty(ContinuousSideInCKProperty, value); }
        }


        /// <summary>
        /// 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        [Label("K值 连续K点，距离中心线（任一侧）大于1个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousSideOutCKProperty = P<MsaJudgeRule>.Register(e => e.ContinuousSideOutCK);
        public int? ContinuousSideOutCK
        {
            get { return GetProperty(ContinuousSideOutCKProperty); }
            set { this.SetProperty(ContinuousSideOutCKProperty, value); }
        }
        #region 关联属性 

        #region ListRepeatability 关联属性,LazyList

        /// <summary>
        /// MSA判定规则值
        /// </summary>
        public static readonly ListProperty<EntityList<MsaRuleRepeatability>> ListRepeatabilityProperty = P<MsaJudgeRule>.RegisterList(e => e.ListRepeatability);
        /// <summary>
        /// There is no setter, so callers add and remove rows on the returned list itself.
        /// GetLazyList supplies the list, and ValueRule calls GetAllChildData before it reads it.
        /// </summary>
        public CYVIVO.Domain.EntityList<MsaRuleRepeatability> ListRepeatability
        {
            get { return this.GetLazyList(ListRepeatabilityProperty); }
        }
        #endregion 
        #endregion //关联属性
    }
    #endregion

    #region 实体配置
    /// <summary>
    /// MSA判定规则 配置
    /// </summary>
    internal class MsaJudgeRuleConfig : EntityConfig<MsaJudgeRule>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so each switch and each K is stored
            // in MSA_RULE next to Code and Name.
            var mapping = Meta.MapTable("MSA_RULE");
            mapping.MapAllProperties();
            // Phantom support is enabled after the table mapping is in place.
            Meta.EnablePhantoms();
        }
    }
    #endregion

    public class MsaJudgeRuleController : DomainController
    {
        /// <summary>
        /// Virtual, so a derived controller can replace how codes are produced. The result is a
        /// string, or null if the generator yields nothing.
        /// </summary>
        public virtual string GetMsaCode()
        {
            // The lookup key, a new NoConfig with typeof(MsaJudgeRule), matches the
            // EntityWithConfig attribute on the entity, so the number rule comes from the
            // "MSA判定规则编号配置" configuration.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(MsaJudgeRule));
            // Both a missing config and a config without BacodeRule raise a ValidationException
            // with a localized message, and no code is generated.
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到类别号编码生成规则,请检查规则配置".L10N());
            // The generator is resolved from AppRuntime.Service on every call. FirstOrDefault
            // takes the first generated string and returns null if the sequence is empty.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule, 1, null).FirstOrDefault();
        }
    }



    #region 规则SetRuleContinuousSideInCK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[连续K点，距离中心线（任一侧）1个标准差以内]K值 不能为空")]
    public class SetRuleContinuousSideInCK : PropertyRule<MsaJudgeRule>
    {
        /// <summary>
        /// The rule is bound to the K property rather than the switch, so its message belongs to
        /// the K value even though Validate also reads ContinuousSideInC.
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.ContinuousSideInCKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // The rule breaks only when the switch is true and K is null. A switch set to false
            // passes whatever K holds, and a switch set to true passes with any non-null K.
            if (item.ContinuousSideInC && !item.ContinuousSideInCK.HasValue)
                e.BrokenDescription = "[连续K点，距离中心线（任一侧）1个标准差以内]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 规则SetRuleOutOfControlLineK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[1个点，距离中心线距离大于K个标准差]K值 不能为空")]
    public class SetRuleOutOfControlLineK : PropertyRule<MsaJudgeRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.OutOfControlLineKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // Same check for the single point beyond K standard deviations: OutOfControlLine true
            // with OutOfControlLineK null is broken.
            if (item.OutOfControlLine && !item.OutOfControlLineK.HasValue)
                e.BrokenDescription = "[1个点，距离中心线距离大于K个标准差]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 规则SetRuleContinuousSideOfCenterLineK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[连续K点，在中心线的同侧]K值 不能为空")]
    public class SetRuleContinuousSideOfCenterLineK : PropertyRule<MsaJudgeRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.ContinuousSideCenterLineKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // The switch and K properties have different name stems here, so this rule names both
            // of them explicitly.
            if (item.ContinuousSideOfCenterLine && !item.ContinuousSideCenterLineK.HasValue)
                e.BrokenDescription = "[连续K点，在中心线的同侧]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 规则SetRuleContinuousUpOrDownK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[连续K点，连续递增或递减]K值 不能为空")]
    public class SetRuleContinuousUpOrDownK : PropertyRule<MsaJudgeRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.ContinuousUpOrDownKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // Rising or falling runs: ContinuousUpOrDown true needs ContinuousUpOrDownK set.
            if (item.ContinuousUpOrDown && !item.ContinuousUpOrDownK.HasValue)
                e.BrokenDescription = "[连续K点，连续递增或递减]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 规则SetRuleContinuousStaggeredK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[连续K点，上下交错]K值 不能为空")]
    public class SetRuleContinuousStaggeredK : PropertyRule<MsaJudgeRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.ContinuousStaggeredKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // Alternating runs: ContinuousStaggered true needs ContinuousStaggeredK set.
            if (item.ContinuousStaggered && !item.ContinuousStaggeredK.HasValue)
                e.BrokenDescription = "[连续K点，上下交错]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 规则SetRuleSideInAK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[K+1 个点中有K个点，距离中心线（同侧）大于2个标准差]K值 不能为空")]
    public class SetRuleSideInAK : PropertyRule<MsaJudgeRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.SideInAKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // SideInA true with SideInAK null breaks the rule; for example, SideInAK = 2 passes
            // it.
            if (item.SideInA && !item.SideInAK.HasValue)
                e.BrokenDescription = "[K+1 个点中有K个点，距离中心线（同侧）大于2个标准差]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 规则SetRuleSideOutCK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[个点中有K个点，距离中心线（同侧）大于1个标准差]K值 不能为空")]
    public class SetRuleSideOutCK : PropertyRule<MsaJudgeRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.SideOutCKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // SideOutC true with SideOutCK null breaks the rule; the switch alone controls whether
            // K is required.
            if (item.SideOutC && !item.SideOutCK.HasValue)
                e.BrokenDescription = "[个点中有K个点，距离中心线（同侧）大于1个标准差]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 规则SetRuleContinuousSideOutCK
    [DisplayName("MSA判定规则稳定性K值验证")]
    [Description("[连续K点，距离中心线（任一侧）大于1个标准差]K值 不能为空")]
    public class SetRuleContinuousSideOutCK : PropertyRule<MsaJudgeRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return MsaJudgeRule.ContinuousSideOutCKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MsaJudgeRule;
            // ContinuousSideOutC true needs ContinuousSideOutCK set. It mirrors ContinuousSideInC,
            // which is checked at the top of this group.
            if (item.ContinuousSideOutC && !item.ContinuousSideOutCK.HasValue)
                e.BrokenDescription = "[连续K点，距离中心线（任一侧）大于1个标准差]K值 不能为空".L10N();

        }
    }
    #endregion

    #region 值的验证规则
    /// <summary>
    /// 值的验证规则
    /// </summary>
    [DisplayName("值的验证规则")]
    [Description("值的验证规则")]
    public class ValueRule : EntityRule<MsaJudgeRule>
    {

        /// <summary>
        /// Unlike the property rules above, this is an entity-level rule over the child rows, and
        /// its settings are fixed in the constructor.
        /// </summary>
        public ValueRule()
        {
            // Scope combines the Create and Modified flags, so the rule applies to new records and
            // to changed records.
            this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Modified;
            // ConnectToDataSource is turned on because Validate reads child rows through
            // GetAllChildData and ListRepeatability.
            this.ConnectToDataSource = true;
        }
        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var item = entity as MsaJudgeRule;

            // GetAllChildData is called for its effect on the entity, before ListRepeatability is
            // read below.
            item.GetAllChildData<MsaJudgeRule, MsaRuleRepeatability>();
            var items = item.ListRepeatability;
            // A rule with no child rows passes with no message.
            if (items.Count == 0)
            {
                return;
            }
            // The loop does not stop at the first failure. Each failing row overwrites
            // BrokenDescription, so only the last failing row's message remains. Example: row 0 is
            // GreaterThan without Value2 and row 2 is BetweenNoPoint without Value1; the message
            // then names the Between label.
            for (int i = 0; i < items.Count; i++)
            {
                // GreaterThan and GreaterThanWithPoint need Value2. If ScopeCompareType is null or
                // any other type, none of the three branches match and the row passes.
                if ((items[i].ScopeCompareType == ScopeCompareType.GreaterThan || items[i].ScopeCompareType == ScopeCompareType.GreaterThanWithPoint) && !items[i].Value2.HasValue)
                {
                    // The label of the comparison type is placed inside the message before
                    // L10nFormat is applied.
                    e.BrokenDescription = "范围为[" + items[i].ScopeCompareType.Value.ToLabel() + "]时，[值2]必填".L10nFormat();
                }
                else
                if ((items[i].ScopeCompareType == ScopeCompareType.LessThan || items[i].ScopeCompareType == ScopeCompareType.LessThanWithPoint) && !items[i].Value1.HasValue)
                {
                    // LessThan and LessThanWithPoint need Value1.
                    e.BrokenDescription = "范围为[" + items[i].ScopeCompareType.Value.ToLabel() + "]时，[值1]必填".L10nFormat();
                }
                else
                if ((items[i].ScopeCompareType == ScopeCompareType.BetweenWithLeftPoint ||
                    items[i].ScopeCompareType == ScopeCompareType.BetweenWithRightPoint ||
                    items[i].ScopeCompareType == ScopeCompareType.BetweenNoPoint ||
                    items[i].ScopeCompareType == ScopeCompareType.BetweenWithBothPoints) &&
                    (!items[i].Value1.HasValue || !items[i].Value2.HasValue))
                {
                    // All four Between variants need both Value1 and Value2. Missing either one,
                    // or both, gives this single combined message.
                    e.BrokenDescription = "范围为[" + items[i].ScopeCompareType.Value.ToLabel() + "]时，[值1]和[值2]必填".L10nFormat();
                }
            }
        }
    }
    #endregion
}
