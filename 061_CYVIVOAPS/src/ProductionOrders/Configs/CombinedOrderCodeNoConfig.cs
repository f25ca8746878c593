/*
 * Holds the module setting that chooses the number rule used to build codes for combined
 * production orders. CombinedOrderCodeNoConfig supplies a default value with no rule chosen.
 * CombinedOrderCodeNoConfigValue stores the choice as a reference: NumberRuleId keeps the key, and
 * NumberRule is registered against that same id property, so the entity and its key are kept as
 * one reference. Display turns the stored choice into the text shown for the setting.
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
    [DisplayName("组合订单生成规则")]
    [Description("用于生产订单组合订单生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class CombinedOrderCodeNoConfig : ModuleConfig<CombinedOrderCodeNoConfigValue>
    {
        /// <summary>
        /// Gets the default value.
        /// </summary>
        public override CombinedOrderCodeNoConfigValue DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// The default config value.
        /// </summary>
        private readonly CombinedOrderCodeNoConfigValue defaultValue = new CombinedOrderCodeNoConfigValue()
        {
            NumberRule = null
        };
    }

    /// <summary>
    ///  组合订单生成规则
    /// </summary>
    [RootEntity]
    [Label("组合订单生成规则")]
    [Serializable]
    public class CombinedOrderCodeNoConfigValue : ConfigValue
    {
        #region 编码规则

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<CombinedOrderCodeNoConfigValue>.RegisterRefId(e => e.NumberRuleId);

        public double? NumberRuleId
        {
            get
            {
                return (double?)GetRefNullableId(NumberRuleIdProperty);
            }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<CombinedOrderCodeNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
        #endregion  
        /// <summary>
        /// Returns NIL for the default value, because DefaultValue leaves NumberRule null;
        /// otherwise it returns the chosen rule's Name.
        /// </summary>
        public override string Display()
        {
            if (this.NumberRule == null)
                return "NIL";

            return this.NumberRule.Name;
        }
    }
}
