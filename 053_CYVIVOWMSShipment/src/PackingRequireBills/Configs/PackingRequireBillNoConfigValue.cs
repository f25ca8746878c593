/*
 * Defines a config value that points to the NumberRule used for packing requirement bill numbers.
 * The rule is stored as a nullable reference id, with an entity property layered over that id. The
 * file also declares the module config for box detail numbers, which is built on
 * PackingRequireBoxDetailNoConfigValue rather than on this value class, and whose default leaves
 * its rule null.
 */
using System;
using System.ComponentModel;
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
    [Label("装箱需求单号生成规则配置")]
    public class PackingRequireBillNoConfigValue : ConfigValue
    {
        [Label("发货装箱单号规则")]
        public static readonly IRefIdProperty PackingNoRuleIdProperty = P<PackingRequireBillNoConfigValue>.RegisterRefId(e => e.PackingNoRuleId);

        public double? PackingNoRuleId
        {
            get { return GetRefNullableId(PackingNoRuleIdProperty); }
            set { SetRefNullableId(PackingNoRuleIdProperty, value); }
        }
        /// <summary>
        /// The entity property is registered against PackingNoRuleIdProperty, so the selected rule
        /// is kept as its nullable id and loaded as a NumberRule on read.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<PackingRequireBillNoConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);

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
    #region ComponentModelClass
    [DisplayName("箱码明细箱号生成规则配置")]
    [Description("用于选择箱码明细箱号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class PackingRequireBoxDetailNoConfig : ModuleConfig<PackingRequireBoxDetailNoConfigValue>
    {
        /// <summary>
        /// The default selects no rule, so number generation has nothing to use until a rule is
        /// configured.
        /// </summary>
        private readonly PackingRequireBoxDetailNoConfigValue defaultValue = new PackingRequireBoxDetailNoConfigValue
        {
            PackingNoRule = null,
        };
        public override PackingRequireBoxDetailNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
