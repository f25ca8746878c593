/*
 * Holds the module setting that chooses the number rule used to build numbers for merged
 * production orders. MergeProOrderNoConfig supplies a default with no rule chosen.
 * MergeProOrderNoConfigValue keeps the choice as a reference in which the NumberRuleId key and the
 * NumberRule entity share one registered reference property. Display reports the chosen rule by
 * name.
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
    [DisplayName("合单生成规则")]
    [Description("用于生产订单合单生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class MergeProOrderNoConfig : ModuleConfig<MergeProOrderNoConfigValue>
    {
        /// <summary>
        /// Gets the default value.
        /// </summary>
        public override MergeProOrderNoConfigValue DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// The default config value.
        /// </summary>
        private readonly MergeProOrderNoConfigValue defaultValue = new MergeProOrderNoConfigValue()
        {
            NumberRule = null
        };
    }

    /// <summary>
    ///  合单生成规则
    /// </summary>
    [RootEntity]
    [Label("合单生成规则")]
    [Serializable]
    public class MergeProOrderNoConfigValue : ConfigValue
    {
        #region 编码规则

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<MergeProOrderNoConfigValue>.RegisterRefId(e => e.NumberRuleId);

        /// <summary>
        /// The reference key is exposed as a nullable double, so a value with no rule chosen can
        /// carry no key at all.
        /// </summary>
        public double? NumberRuleId
        {
            get
            {
                return (double?)GetRefNullableId(NumberRuleIdProperty);
            }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<MergeProOrderNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
        #endregion  
        /// <summary>
        /// Gives NIL while no rule is chosen, which is the case for DefaultValue; otherwise the
        /// rule's Name.
        /// </summary>
        public override string Display()
        {
            if (this.NumberRule == null)
                return "NIL";

            return this.NumberRule.Name;
        }
    }
}
