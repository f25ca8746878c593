/*
 * Holds a single switch for the generate-label import function. The constructor and the config
 * default both set it to true, and Display prints it as "True" or "False".
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region Asn是否启用生成标签导入
    [RootEntityAttribute]
    [DisplayMember("AsnIsImportRule")]
    [Label("生成标签导入功能启用")]
    [Serializable]
    public class AsnIsImportConfigValue : ConfigValue
    {
        /// <summary>
        /// Sets the flag to true on construction, so the import function starts enabled unless it
        /// is explicitly cleared.
        /// </summary>
        public AsnIsImportConfigValue()
        {
            AsnIsImportRule = true;
        }

        //是否启用生成标签导入功能
        [Label("生成标签导入功能启用")]
        public static readonly Property<bool> AsnIsImportRuleProperty = P<AsnIsImportConfigValue>.Register(e => e.AsnIsImportRule);
        public bool AsnIsImportRule
        {
            get { return GetProperty(AsnIsImportRuleProperty); }
            set { SetProperty(AsnIsImportRuleProperty, value); }
        }

        /// <summary>
        /// Produces bool text, either "True" or "False". The default shows "True".
        /// </summary>
        public override string Display()
        {
            return AsnIsImportRule.ToString();
        }

    }

    [DisplayName("生成标签导入功能启用")]
    [Description("生成标签导入功能启用")]
    public class AsnIsImportConfig : ModuleConfig<AsnIsImportConfigValue>
    {

        /// <summary>
        /// This repeats the true that the constructor already set, so the default stays enabled.
        /// </summary>
        private readonly AsnIsImportConfigValue defaultValue = new AsnIsImportConfigValue
        {
            AsnIsImportRule = true
        };

        public override AsnIsImportConfigValue DefaultValue
        {
            get { return defaultValue; }

        }
        
    }
    #endregion
}
