/*
 * Records which number rule produces IQC inspection request numbers. The rule is stored as a
 * nullable id plus a NumberRule reference linked to that id. DisplayMember names the rule property
 * as the member to display, and Display gives its name or "NIL". AsnIqcNoConfig supplies a default
 * with no rule chosen.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region AsnIqcNo
    [RootEntityAttribute]
    [DisplayMember("AsnIqcNoRule")]
    [Label("IQC报检单号生成规则")]
    [Serializable]
    public class AsnIqcNoConfigValue : ConfigValue
    {
        [Label("生成规则")]
        public static readonly IRefIdProperty AsnIqcNoRuleIdProperty = P<AsnIqcNoConfigValue>.RegisterRefId(e => e.AsnIqcNoRuleId);
        public double? AsnIqcNoRuleId
        {
            get { return (double?)GetRefNullableId(AsnIqcNoRuleIdProperty); }
            set { SetRefNullableId(AsnIqcNoRuleIdProperty, value); }
        }
        /// <summary>
        /// Passing AsnIqcNoRuleIdProperty here links the entity reference to the id property
        /// declared above, so both properties read one reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> AsnIqcNoRuleProperty = P<AsnIqcNoConfigValue>.RegisterRef(e => e.AsnIqcNoRule, AsnIqcNoRuleIdProperty);
        public NumberRule AsnIqcNoRule
        {
            get { return GetRefEntity<NumberRule>(AsnIqcNoRuleProperty); }
            set { SetRefEntity(AsnIqcNoRuleProperty, value); }
        }

        /// <summary>
        /// A missing rule shows as "NIL" rather than as an empty string, so an unset rule can be
        /// told apart from a rule with a blank name.
        /// </summary>
        public override string Display()
        {
            if (AsnIqcNoRule == null)
                return "NIL";
            return AsnIqcNoRule.Name;
        }
    }


    [DisplayName("IQC报检单号生成规则")]
    [Description("用于选择IQC报检单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class AsnIqcNoConfig : ModuleConfig<AsnIqcNoConfigValue>
    {

        /// <summary>
        /// A single shared instance serves as the default. Every DefaultValue read returns this
        /// same object.
        /// </summary>
        private readonly AsnIqcNoConfigValue defaultValue = new AsnIqcNoConfigValue
        {
            AsnIqcNoRule = null
        };

        public override AsnIqcNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    #endregion
}
