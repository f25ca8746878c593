/*
 * Holds the module setting that chooses which number rule generates codes for process route nodes.
 * The config class returns one default value with a null rule. The value class keeps the rule as a
 * nullable id property, with the NumberRule reference property registered against that same id
 * property. Display formats the rule's name into a localized label, or uses NIL when no rule is
 * set.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

using System;
using System.ComponentModel;

namespace CYVIVO.APS.ProcessTechRoutes.Configs
{
    /// <summary>
    /// 制程路线节点编码生成规则；默认没有规则，需在编码规则中配置后才能生成编码。
    /// </summary>
    [DisplayName("制程路线节点编码生成规则")]
    [Description("用于制程路线节点编码生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class TechRouteNodeNoConfig : ModuleConfig<TechRouteNodeNoConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override TechRouteNodeNoConfigValue DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// This is created once per config object, so DefaultValue always hands back this same
        /// instance.
        /// </summary>
        private readonly TechRouteNodeNoConfigValue defaultValue = new TechRouteNodeNoConfigValue()
        {
            NumberRule = null
        };
    }

    /// <summary>
    /// 制程路线节点编码生成规则的值
    /// </summary>
    [RootEntity]
    [Label("制程路线节点编码生成规则")]
    [Serializable]
    public class TechRouteNodeNoConfigValue : ConfigValue
    {
        [Label("制程路线节点编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<TechRouteNodeNoConfigValue>.RegisterRefId(e => e.NumberRuleId);

        /// <summary>
        /// The id is cast to double? from the framework's nullable reference id. It is null while
        /// no rule has been picked.
        /// </summary>
        public double? NumberRuleId
        {
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<TechRouteNodeNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        public override string Display()
        {
            // A null rule prints as NIL, so Display works before any rule is configured.
            return "制程路线节点编码规则:{0}".L10nFormat(this.NumberRule == null ? "NIL" : this.NumberRule.Name);
        }
    }
}
