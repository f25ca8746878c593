/*
 * Stores a configuration value that combines an optional number rule with a loss ratio. Display
 * shows the rule's name, or "NIL" when no rule is linked.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.GrassSilkSummarys.Configs
{
    /// <summary>
    /// 半成品草丝产出汇总配置
    /// </summary>
    
    [Serializable]
    [RootEntity]
    [Label("半成品草丝产出汇总配置")]
    public class GrassSilkSummaryNoConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        /// <summary>
        /// 编码规则的属性
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<GrassSilkSummaryNoConfigValue>.RegisterRefId(e => e.NumberRuleId);

        /// <summary>
        /// Nullable, so the configuration can exist without a number rule.
        /// </summary>
        public double? NumberRuleId
        {
            get { return (double?)this.GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// BacodeRule is registered on NumberRuleIdProperty, so it and NumberRuleId read and write
        /// the same key.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<GrassSilkSummaryNoConfigValue>.RegisterRef(e => e.BacodeRule, NumberRuleIdProperty);

        public NumberRule BacodeRule
        {
            get { return this.GetRefEntity(BacodeRuleProperty); }
            set { this.SetRefEntity(BacodeRuleProperty, value); }
        }

        /// <summary>
        /// 损耗比例的属性
        /// </summary>
        [Label("损耗比例")]
        public static readonly Property<decimal> LossRatioProperty = P<GrassSilkSummaryNoConfigValue>.Register(e => e.LossRatio);

        /// <summary>
        /// A non-nullable decimal, so unlike the rule reference it always holds a number.
        /// </summary>
        public decimal LossRatio
        {
            get { return this.GetProperty(LossRatioProperty); }
            set { this.SetProperty(LossRatioProperty, value); }
        }

        /// <summary>
        /// 生成Display
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // Returning "NIL" avoids reading Name from a null rule when no number rule is linked.
            if (this.BacodeRule == null) return "NIL";

            return BacodeRule.Name;
        }
    }
   
}
