/*
 * Holds the module setting that chooses the NumberRule used to number P-material lots. The value
 * stores a nullable reference id together with the linked NumberRule entity, and Display shows the
 * rule's name.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.SilkWorkOrders.Configs
{
    [DisplayName("P料批次编码规则配置")]
    [Description("用于P料批次编码规则配置")]
    public class PMaterialLotRuleConfig : ModuleConfig<PMaterialLotRuleConfigValue>
    {
        public override PMaterialLotRuleConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// The initialiser is empty, so no rule id is set by default, and this one instance is
        /// returned on every DefaultValue read.
        /// </summary>
        private readonly PMaterialLotRuleConfigValue defaultValue = new PMaterialLotRuleConfigValue()
        {

        };
    }
    /// <summary>
    /// 聚合配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("P料批次编码规则配置")]
    public class PMaterialLotRuleConfigValue : ConfigValue
    {
        /// <summary>
        /// P料编码规则
        /// </summary>

        [Label("P料编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PMaterialLotRuleConfigValue>.RegisterRefId(e => e.NumberRuleId);
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        /// <summary>
        /// Registered against NumberRuleIdProperty, which ties this entity to the id above so that
        /// both describe the same rule.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<PMaterialLotRuleConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        public override string Display()
        {
            // Falls back to "NVL" when no rule is loaded or when the rule's Name is null.
            return NumberRule?.Name ?? "NVL";
        }

    }

}
