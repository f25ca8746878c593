/*
 * Holds the setting that chooses which number rule generates purchase advice codes. The rule is
 * stored as a nullable id, and the NumberRule entity is reached through that id property.
 * PurchaseAdviceService.GetAdviceNos reads this value and stops with a validation error when no
 * rule is set.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.PurchaseAdvices.Configs
{
    [Serializable]
    [RootEntity]
    [Label("采购建议编码生成规则")]
    public class PurchaseAdviceNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PurchaseAdviceNoConfigValue>
            .RegisterRefId(a => a.NumberRuleId);

        /// <summary>
        /// 编码规则
        /// </summary>
        public double? NumberRuleId
        {
            // A null id leaves NumberRule unset, and GetAdviceNos rejects that case.
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty =
            P<PurchaseAdviceNoConfigValue>.RegisterRef(a => a.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        public override string Display()
        {
            // Shows the chosen rule's name, or null when no rule is referenced.
            return NumberRule?.Name;
        }
    }
}
