/*
 * Holds one flag that switches the QMS interface on or off for IQC. Display shows the flag as
 * "True" or "False". AsnIqcQmsConfig gives false as its default.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{

    [RootEntityAttribute]
    [DisplayMember("AsnIqcQmsRule")]
    [Label("启用规则")]
    [Serializable]
    public class AsnIqcQmsConfigValue : ConfigValue
    {
        //是否启用QMS接口
        [Label("是否启用QMS接口")]
        public static readonly Property<bool> AsnIqcQmsRuleProperty = P<AsnIqcQmsConfigValue>.Register(e => e.AsnIqcQmsRule);
        public bool AsnIqcQmsRule
        {
            get { return GetProperty(AsnIqcQmsRuleProperty); }
            set { SetProperty(AsnIqcQmsRuleProperty, value); }
        }

        /// <summary>
        /// Relies on bool.ToString, so the text is exactly "True" or "False".
        /// </summary>
        public override string Display()
        {
            return AsnIqcQmsRule.ToString();
        }

    }

    [DisplayName("是否启动QMS接口配置")]
    [Description("是否启动QMS接口配置")]
    public class AsnIqcQmsConfig : ModuleConfig<AsnIqcQmsConfigValue>
    {

        /// <summary>
        /// The default keeps the QMS interface off. This one object is created per config instance
        /// and returned on every read.
        /// </summary>
        private readonly AsnIqcQmsConfigValue defaultValue = new AsnIqcQmsConfigValue
        {
            AsnIqcQmsRule = false
        };

        public override AsnIqcQmsConfigValue DefaultValue
        {
            get { return defaultValue; }

        }
        
    }
}
