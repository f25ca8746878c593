/*
 * Holds the stored value of the production advice code config: a nullable reference id to a
 * NumberRule plus the NumberRule entity registered against that id. ProductAdviceService reads
 * NumberRule from it to generate codes, and Display shows the rule's name.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Common.NumberRules;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ProductAdvices.Configs
{
	/// <summary>
	/// 生产建议编码生成规则
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("生产建议编码生成规则")]
    public class ProductAdviceNoConfigValue : ConfigValue
    {
		/// <summary>
		/// 编码规则(引用)
		/// </summary>
		[Label("编码规则")]
		public static readonly IRefIdProperty NumberRuleIdProperty = P<ProductAdviceNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);

        /// <summary>
        /// 编码规则(OID)
        /// </summary>
        public double? NumberRuleId
        {
            // NumberRuleProperty is registered with this id property, so the id and the NumberRule
            // entity describe the same reference.
            get => GetRefNullableId(NumberRuleIdProperty);
            set => SetRefNullableId(NumberRuleIdProperty, value);
        }

		/// <summary>
		/// 编码规则
		/// </summary>
		public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<ProductAdviceNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule NumberRule
        {
            get => GetRefEntity(NumberRuleProperty);
            set => SetRefEntity(NumberRuleProperty, value);
        }

        /// <summary>
        /// 显示值
        /// </summary>
        public override string Display()
        {
            // The null-conditional returns null instead of throwing when no rule is set, so an
            // unconfigured value displays as empty.
            return NumberRule?.Name;
        }
    }
}
