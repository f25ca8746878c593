/*
 * Records three number rule choices in one value: the ASN number rule, the LPN rule, and the
 * schedule serial-number rule. Each choice is stored as a nullable id plus a linked NumberRule
 * reference. Display concatenates whichever rule names exist. AsnNoConfig supplies a default with
 * all three references cleared.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region AsnNo
    [RootEntityAttribute]
    [DisplayMember("AsnNoRule")]
    [Label("Asn生成规则配置")]
    [Serializable]
    public class AsnNoConfigValue : ConfigValue
    {
        [Label("ASN单号规则")]
        public static readonly IRefIdProperty AsnNoRuleIdProperty = P<AsnNoConfigValue>.RegisterRefId(e => e.AsnNoRuleId);
        /// <summary>
        /// The id is exposed as double? and is cast from the stored nullable id. Null means no ASN
        /// number rule is chosen.
        /// </summary>
        public double? AsnNoRuleId
        {
            get { return (double?)GetRefNullableId(AsnNoRuleIdProperty); }
            set { SetRefNullableId(AsnNoRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> AsnNoRuleProperty = P<AsnNoConfigValue>.RegisterRef(e => e.AsnNoRule, AsnNoRuleIdProperty);
        public NumberRule AsnNoRule
        {
            get { return GetRefEntity<NumberRule>(AsnNoRuleProperty); }
            set { SetRefEntity(AsnNoRuleProperty, value); }
        }


        [Label("LPN编码规则")]
        public static readonly IRefIdProperty AsnDetailLpnRuleIdProperty = P<AsnNoConfigValue>.RegisterRefId(e => e.AsnDetailLpnRuleId);
        public double? AsnDetailLpnRuleId
        {
            get { return (double?)GetRefNullableId(AsnDetailLpnRuleIdProperty); }
            set { SetRefNullableId(AsnDetailLpnRuleIdProperty, value); }
        }
        /// <summary>
        /// This reference is linked to AsnDetailLpnRuleIdProperty. It is separate from the
        /// identically named property on AsnDetailLpnConfigValue.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> AsnDetailLpnRuleProperty = P<AsnNoConfigValue>.RegisterRef(e => e.AsnDetailLpnRule, AsnDetailLpnRuleIdProperty);
        public NumberRule AsnDetailLpnRule
        {
            get { return GetRefEntity<NumberRule>(AsnDetailLpnRuleProperty); }
            set { SetRefEntity(AsnDetailLpnRuleProperty, value); }
        }

        [Label("预约流水号规则")]
        public static readonly IRefIdProperty AsnScheduleSNRuleIdProperty = P<AsnNoConfigValue>.RegisterRefId(e => e.AsnScheduleSNRuleId);
        public double? AsnScheduleSNRuleId
        {
            get { return (double?)GetRefNullableId(AsnScheduleSNRuleIdProperty); }
            set { SetRefNullableId(AsnScheduleSNRuleIdProperty, value); }
        }
        /// <summary>
        /// This schedule serial-number reference is stored independently of the one on
        /// AsnScheduleSNConfigValue.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> AsnScheduleSNRuleProperty = P<AsnNoConfigValue>.RegisterRef(e => e.AsnScheduleSNRule, AsnScheduleSNRuleIdProperty);
        public NumberRule AsnScheduleSNRule
        {
            get { return GetRefEntity<NumberRule>(AsnScheduleSNRuleProperty); }
            set { SetRefEntity(AsnScheduleSNRuleProperty, value); }
        }
        

        /// <summary>
        /// "NIL" appears only when all three rules are null. If any one rule is set, the method
        /// falls through to the concatenation.
        /// </summary>
        public override string Display()
        {
            if (AsnNoRule == null && AsnDetailLpnRule == null && AsnScheduleSNRule == null)
                return "NIL";
            // Names are joined with no separator, and a null rule adds nothing. For example, ASN
            // rule "A", no LPN rule and schedule rule "S" give "AS".
            return AsnNoRule?.Name + AsnDetailLpnRule?.Name + AsnScheduleSNRule?.Name;
        }
    }

    [DisplayName("ASN生成规则配置")]
    [Description("用于选择ASN单生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class AsnNoConfig : ModuleConfig<AsnNoConfigValue>
    {

        /// <summary>
        /// All three references start as null. Display of this default therefore returns "NIL".
        /// </summary>
        private readonly AsnNoConfigValue defaultValue = new AsnNoConfigValue
        {
            AsnNoRule = null,
            AsnDetailLpnRule = null,
            AsnScheduleSNRule = null
        };
        public override AsnNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
