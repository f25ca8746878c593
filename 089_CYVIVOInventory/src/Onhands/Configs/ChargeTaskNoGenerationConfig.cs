/*
 * Defines the module setting that picks the NumberRule used to generate charge task bill numbers.
 * ChargeTaskNoGenerationConfig supplies a fresh ChargeTaskNoGenerationConfigValue as its default.
 * That value stores the rule as a registered double reference id, with an entity property
 * registered on top of that id.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Resources;

namespace CYVIVO.Inventory.Onhands.Configs
{
    /// <summary>
    /// 充电任务单单据号生成规则
    /// </summary>
    [DisplayName("充电任务单单据号生成规则")]
    [Description("充电任务单单据号生成规则")]
    public class ChargeTaskNoGenerationConfig : CYVIVO.Common.Configs.ModuleConfig<ChargeTaskNoGenerationConfigValue>
    {
        /// <summary>
        ///  充电任务单单据号生成规则默认值
        /// </summary>
        public override ChargeTaskNoGenerationConfigValue DefaultValue
        {
            get
            {
                // A new instance is built on each read, so changing the returned default does not
                // affect the next caller.
                return new ChargeTaskNoGenerationConfigValue();
            }
        }
    }
    /// <summary>
    /// 充电任务单单据号生成规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("充电任务单单据号生成规则")]
    public class ChargeTaskNoGenerationConfigValue : ConfigValue
    {
        /// <summary>
        /// 充电任务单编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ChargeTaskNoGenerationConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, Domain.ReferenceType.Index);
        /// <summary>
        /// 充电任务单编码规则
        /// </summary>
        public double NumberRuleId
        {
            // The direct cast requires the stored id to be a boxed double; unlike the nullable ids
            // in the snapshot query criteria, this property has no null state.
            get { return (double)GetRefId(NumberRuleIdProperty); }
            set { SetRefId(NumberRuleIdProperty, value); }
        }
        /// <summary>
        /// 充电任务单编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<ChargeTaskNoGenerationConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        /// <summary>
        /// 充电任务单编码规则
        /// </summary>
        public NumberRule NumberRule
        {
            // Resolved through NumberRuleProperty, which is registered against
            // NumberRuleIdProperty, so setting the entity and setting NumberRuleId act on the same
            // stored reference.
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
    }
}
