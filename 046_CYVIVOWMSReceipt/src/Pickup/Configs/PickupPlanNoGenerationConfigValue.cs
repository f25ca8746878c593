/*
 * Holds the number rule chosen for delivery plan numbers as a configuration value. It uses a
 * nullable id property and a NumberRule reference property registered against that id.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt.Pickup.Configs
{
    /// <summary>
    /// 送货计划单号生成规则设置类
    /// </summary>
    [RootEntity]
    [global::System.Serializable]
    public class PickupPlanNoGenerationConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PickupPlanNoGenerationConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);

        /// <summary>
        /// The value is nullable, so the setting can exist with no rule chosen. This matches the
        /// null default of the module config.
        /// </summary>
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<PickupPlanNoGenerationConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// Resolves the NumberRule entity through the reference that is registered on
        /// NumberRuleIdProperty.
        /// </summary>
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
    }
}
