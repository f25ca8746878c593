/*
 * Holds the automatic-inspection switch for ASNs. Display prints it as "True" or "False", and
 * AsnQmsConfig defaults it to false.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
 

namespace CYVIVO.WMS.Receipt.Configs
{
    #region 自动报检
    [RootEntityAttribute]
    [DisplayMember("AsnQmsRule")]
    [Label("启用规则")]
    [Serializable]
    public class AsnQmsConfigValue : ConfigValue
    {
        //QMS报检
        [Label("是否自动报检")]
        public static readonly Property<bool> AsnQmsRuleProperty = P<AsnQmsConfigValue>.Register(e => e.AsnQmsRule);
        public bool AsnQmsRule
        {
            get { return GetProperty(AsnQmsRuleProperty); }
            set { SetProperty(AsnQmsRuleProperty, value); }
        }

        /// <summary>
        /// The DisplayMember attribute on this class names AsnQmsRule, and this method prints that
        /// same flag as bool text.
        /// </summary>
        public override string Display()
        {
            return AsnQmsRule.ToString();
        }
    }

    [DisplayName("自动报检配置")]
    [Description("自动报检配置")]
    public class AsnQmsConfig : ModuleConfig<AsnQmsConfigValue>
    {
        /// <summary>
        /// Automatic inspection is off by default, and this instance is shared by all DefaultValue
        /// reads.
        /// </summary>
        private readonly AsnQmsConfigValue defaultValue = new AsnQmsConfigValue
        {
            AsnQmsRule = false
        };

        public override AsnQmsConfigValue DefaultValue
        {
            get { return defaultValue; }
        } 

    }
    #endregion
}
