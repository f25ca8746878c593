/*
 * Records which number rule produces schedule serial numbers for ASN appointments. The rule is
 * kept as a nullable id plus a linked NumberRule reference. Display gives the rule's name or
 * "NIL". AsnScheduleSNConfig supplies a default with no rule.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region AsnScheduleSN 预约流水号

    [RootEntityAttribute]
    [DisplayMember("AsnScheduleSNRule")]
    [Label("预约流水号生成规则")]
    [Serializable]
    public class AsnScheduleSNConfigValue : ConfigValue
    {
        [Label("生成规则")]
        public static readonly IRefIdProperty AsnScheduleSNRuleIdProperty = P<AsnScheduleSNConfigValue>.RegisterRefId(e => e.AsnScheduleSNRuleId);
        public double? AsnScheduleSNRuleId
        {
            get { return (double?)GetRefNullableId(AsnScheduleSNRuleIdProperty); }
            set { SetRefNullableId(AsnScheduleSNRuleIdProperty, value); }
        }
        /// <summary>
        /// Linking the entity reference to AsnScheduleSNRuleIdProperty makes the id and the
        /// referenced NumberRule two views of one reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> AsnScheduleSNRuleProperty = P<AsnScheduleSNConfigValue>.RegisterRef(e => e.AsnScheduleSNRule, AsnScheduleSNRuleIdProperty);
        public NumberRule AsnScheduleSNRule
        {
            get { return GetRefEntity<NumberRule>(AsnScheduleSNRuleProperty); }
            set { SetRefEntity(AsnScheduleSNRuleProperty, value); }
        }


        /// <summary>
        /// Returns "NIL" when no rule is referenced; otherwise it returns the rule's Name as
        /// stored.
        /// </summary>
        public override string Display()
        {
            if (AsnScheduleSNRule == null) return "NIL";

            return AsnScheduleSNRule.Name;
        }
    }

    [DisplayName("预约流水号生成规则")]
    [Description("用于预约信息的预约流水号具体规则,具体规则详细请在编码规则进行配置")]
    public class AsnScheduleSNConfig : ModuleConfig<AsnScheduleSNConfigValue>
    {

        /// <summary>
        /// The default leaves the rule unset, so its Display returns "NIL".
        /// </summary>
        private readonly AsnScheduleSNConfigValue defaultValue = new AsnScheduleSNConfigValue
        {
            AsnScheduleSNRule = null
        };

        public override AsnScheduleSNConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        
    }
    #endregion
}
