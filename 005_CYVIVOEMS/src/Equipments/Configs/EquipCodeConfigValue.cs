/*
 * Stores which number rule is configured for equipment codes, as a nullable reference to a
 * NumberRule, and shows that rule's name on screen through Display.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Configs
{
    /// <summary>
    /// 设备编码规则配置值
    /// </summary>
    [Serializable, RootEntity, Label("设备编码规则")]
    public class EquipCodeConfigValue : ConfigValue
    {
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<EquipCodeConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// Nullable accessors are used because a config value may hold no rule at all; a null id
        /// means none is linked.
        /// </summary>
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<EquipCodeConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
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
            if (NumberRule == null) return "NIL";
            // Returns the rule's Name exactly as stored, so an empty name comes back empty rather
            // than as NIL.
            return NumberRule.Name;
        }
    }
}
