/*
 * Holds the module setting that chooses the number rule for plan numbers. PlanNoConfig returns a
 * default value with no rule set. PlanNoConfigValue stores the choice as a reference, in which the
 * NumberRuleId key and the NumberRule entity are tied through the registered id property. Display
 * wraps the choice in a labelled, localized text.
 */
using CYVIVO.APS.ProductionOrders.Configs;

using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

using System;
using System.ComponentModel;

namespace CYVIVO.APS.ProductionOrders.Configs
{
    [DisplayName("计划单号生成规则")]
    [Description("用于计划单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class PlanNoConfig : ModuleConfig<PlanNoConfigValue>
    {
        /// <summary>
        /// Gets the default value.
        /// </summary>
        public override PlanNoConfigValue DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// The default config value.
        /// </summary>
        private readonly PlanNoConfigValue defaultValue = new PlanNoConfigValue()
        {
            NumberRule = null
        };
    }

    /// <summary>
    /// 计划单相关单号生成规则
    /// </summary>
    [RootEntity]
    [Label("计划单相关单号生成规则")]
    [Serializable]
    public class PlanNoConfigValue : ConfigValue
    {
        #region 编码规则

        [Label("计划编号编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PlanNoConfigValue>.RegisterRefId(e => e.NumberRuleId);

        public double? NumberRuleId
        {
            get
            {
                return (double?)GetRefNullableId(NumberRuleIdProperty);
            }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<PlanNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
        #endregion  
        /// <summary>
        /// The localized format's placeholder receives the rule's Name, or NIL when no rule is
        /// chosen. The default value therefore shows the label followed by NIL.
        /// </summary>
        public override string Display()
        {
            string display = "计划编号编码规则:{0}".L10nFormat(this.NumberRule == null ? "NIL" : this.NumberRule.Name);

            return display;
        }
    }
}
