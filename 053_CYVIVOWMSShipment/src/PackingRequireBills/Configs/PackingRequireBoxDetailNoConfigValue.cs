/*
 * Holds a nullable reference to the NumberRule used for box detail numbers, with the same
 * id-plus-entity shape as the packing bill number config. Display shows "NIL" when no rule is
 * chosen.
 */
using System;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.Configs
{
    #region ValueClass  
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(PackingNoRule))]
    [Label("箱码明细箱号生成规则配置")]
    public class PackingRequireBoxDetailNoConfigValue : ConfigValue
    {
        [Label("发货装箱单号规则")]
        public static readonly IRefIdProperty PackingNoRuleIdProperty = P<PackingRequireBoxDetailNoConfigValue>.RegisterRefId(e => e.PackingNoRuleId);

        public double? PackingNoRuleId
        {
            get { return GetRefNullableId(PackingNoRuleIdProperty); }
            set { SetRefNullableId(PackingNoRuleIdProperty, value); }
        }
        /// <summary>
        /// The rule entity is stored through PackingNoRuleIdProperty, so clearing the id also
        /// clears the rule.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<PackingRequireBoxDetailNoConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);

        public NumberRule PackingNoRule
        {
            get { return GetRefEntity(PackingNoRuleProperty); }
            set { SetRefEntity(PackingNoRuleProperty, value); }
        }
        public override string Display()
        {
            // With no rule selected the text is "NIL". Otherwise it is the rule's name.
            if (PackingNoRule == null) return "NIL";
            return PackingNoRule?.Name;
        }
    }
    #endregion
}
