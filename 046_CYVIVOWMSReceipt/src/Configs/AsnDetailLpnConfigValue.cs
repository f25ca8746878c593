/*
 * Records which number rule produces LPNs for ASN details. The value entity keeps the choice
 * twice: as a nullable id and as a NumberRule reference that is registered against that id.
 * Display turns the choice into a short text. AsnDetailLpnConfig pairs this value type with a
 * default that has no rule selected.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region AsnDetailLpnConfig
    [RootEntityAttribute]
    [Label("Lpn生成规则")]
    [Serializable]
    public class AsnDetailLpnConfigValue : ConfigValue
    {
        [Label("生成规则")]
        public static readonly IRefIdProperty AsnDetailLpnRuleIdProperty = P<AsnDetailLpnConfigValue>.RegisterRefId(e => e.AsnDetailLpnRuleId);
        public double? AsnDetailLpnRuleId
        {
            get { return (double?)GetRefNullableId(AsnDetailLpnRuleIdProperty); }
            set { SetRefNullableId(AsnDetailLpnRuleIdProperty, value); }
        }
        /// <summary>
        /// The reference property is registered with AsnDetailLpnRuleIdProperty, so this entity and
        /// the id above describe one stored reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> AsnDetailLpnRuleProperty = P<AsnDetailLpnConfigValue>.RegisterRef(e => e.AsnDetailLpnRule, AsnDetailLpnRuleIdProperty);
        public NumberRule AsnDetailLpnRule
        {
            get { return GetRefEntity<NumberRule>(AsnDetailLpnRuleProperty); }
            set { SetRefEntity(AsnDetailLpnRuleProperty, value); }
        }

        /// <summary>
        /// Returns the literal "NIL" while no rule is referenced; otherwise it returns the rule's
        /// Name unchanged.
        /// </summary>
        public override string Display()
        {
            if (AsnDetailLpnRule == null)
                return "NIL";
            return AsnDetailLpnRule.Name;
        }
    }

    [DisplayName("Lpn生成规则")]
    [Description("用于选择Lpn生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class AsnDetailLpnConfig : ModuleConfig<AsnDetailLpnConfigValue>
    {

        /// <summary>
        /// This object is built once per config instance, and every DefaultValue read returns that
        /// same object. Changing its fields would therefore change the default that later readers
        /// see.
        /// </summary>
        private readonly AsnDetailLpnConfigValue defaultValue = new AsnDetailLpnConfigValue
        {
            AsnDetailLpnRule = null
        };
        public override AsnDetailLpnConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
