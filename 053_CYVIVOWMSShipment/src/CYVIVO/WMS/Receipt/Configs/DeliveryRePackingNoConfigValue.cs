/*
 * Configuration value entity holding an optional reference to a NumberRule, stored as a nullable
 * id paired with the referenced entity, and displayed by the rule's name.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Receipt.Configs
{
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(PackingNoRule))]
    [Label("发货装箱单号生成规则配置")]
    public class DeliveryRePackingNoConfigValue : ConfigValue
    {
        [Label("发货装箱单号规则")]
        public static readonly IRefIdProperty PackingNoRuleIdProperty = P<DeliveryRePackingNoConfigValue>.RegisterRefId<double>(e => e.PackingNoRuleId);

        /// <summary>
        /// Nullable, so a config value may select no rule; DeliveryRePackingNoConfig uses that
        /// state as its default.
        /// </summary>
        public double? PackingNoRuleId
        {
            get { return (double?)GetRefNullableId(PackingNoRuleIdProperty); }
            set { SetRefNullableId(PackingNoRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<DeliveryRePackingNoConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);

        public NumberRule PackingNoRule
        {
            get { return GetRefEntity(PackingNoRuleProperty); }
            set { SetRefEntity(PackingNoRuleProperty, value); }
        }

        /// <summary>
        /// Returns the text NIL when no rule is selected, otherwise the selected rule's Name.
        /// </summary>
        public override string Display()
        {
            if (this.PackingNoRule == null) return "NIL";
            return this.PackingNoRule?.Name;
        }
    }
}
