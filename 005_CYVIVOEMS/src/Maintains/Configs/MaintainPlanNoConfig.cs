/*
 * Defines a module setting whose value points at the numbering rule used for maintenance plan
 * numbers. The value keeps the rule's nullable Id and reaches the rule entity through a reference
 * registered on that Id. Until a rule is chosen, the default value carries none and Display shows
 * "NIL".
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Configs
{
    /// <summary>
    /// 保养单号的生成规则
    /// </summary>
    [DisplayName("保养单号编码规则")]
    [Description("用于保养单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class MaintainPlanNoConfig : ModuleConfig<MaintainPlanNoConfigValue>
    {
        /// <summary>
        /// The default is built once per config object with no rule, so NumberRule and NumberRuleId
        /// both read as null until set.
        /// </summary>
        private readonly MaintainPlanNoConfigValue defaultValue = new MaintainPlanNoConfigValue() { NumberRule = null };

        public override MaintainPlanNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable, RootEntity, Label("保养单号")]
    public class MaintainPlanNoConfigValue : ConfigValue
    {
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<MaintainPlanNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so an unset rule reads as null rather than zero.
        /// </summary>
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<MaintainPlanNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return this.GetRefEntity(NumberRuleProperty); }
            set { this.SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 界面展示配置项（未配置时返回 "NIL"）
        /// </summary>
        public override string Display()
        {
            // An unset rule shows "NIL" instead of throwing on a null rule.
            if (NumberRule == null) return "NIL";
            return NumberRule.Name;
        }
    }
}
