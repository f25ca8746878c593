/*
 * Module configuration that chooses the number rule for mixed batch numbers. The config class
 * supplies a default with no rule. The value entity stores the rule as a nullable reference ID,
 * with a NumberRule reference registered over it, and renders itself for display.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.MixedBatch
{
    /// <summary>
    /// 混批号生成规则
    /// </summary>
    [DisplayName("混批号生成规则")]
    [Description("用于选择混批号生成的具体规则,具体规则详细请在条码规则进行配置")]
    public class GrassSilkMixedBatchNoConfig : ModuleConfig<GrassSilkMixedBatchNoConfigValue>
    {
        public override GrassSilkMixedBatchNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// One default instance with a null rule; the mixed-batch controller treats that as missing
        /// configuration and throws.
        /// </summary>
        private readonly GrassSilkMixedBatchNoConfigValue defaultValue = new GrassSilkMixedBatchNoConfigValue { BacodeRule = null };
    }

    /// <summary>
    /// 混批号生成规则配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("混批号生成规则配置值")]
    public class GrassSilkMixedBatchNoConfigValue : ConfigValue
    {
        [Label("混批号生成规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<GrassSilkMixedBatchNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);
        /// <summary>
        /// Nullable, so a config value can exist with no rule chosen at all.
        /// </summary>
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Reference to the number rule, registered with NumberRuleIdProperty as its ID property;
        /// the controller reads the rule's Id from here.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<GrassSilkMixedBatchNoConfigValue>.RegisterRef<NumberRule>(e => e.BacodeRule, NumberRuleIdProperty);
        public NumberRule BacodeRule
        {
            get { return GetRefEntity(BacodeRuleProperty); }
            set { SetRefEntity(BacodeRuleProperty, value); }
        }

        public override string Display()
        {
            // "NIL" stands in for the rule name when no rule is chosen.
            string info = "NIL";
            if (this.BacodeRule != null)
                info = this.BacodeRule.Name;
            return "混批号生成规则:{0}".L10nFormat(info);
        }
    }
}
