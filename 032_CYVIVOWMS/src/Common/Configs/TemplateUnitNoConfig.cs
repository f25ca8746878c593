/*
 * Declares the module configuration that selects a temperature unit type code, held as a string of
 * at most 80 characters in TemplateTypeCode. The default value is created without setting a code.
 * Display returns the stored code directly.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Common.Configs
{
    /// <summary>
    /// 温度单位
    /// </summary>
    [DisplayName("温度单位类型")]
    [Description("用于选择温度单位类型,具体类型请参考快码中UNIT_TYPE")]
    public class TemplateUnitNoConfig : ModuleConfig<TemplateUnitNoConfigValue>
    {
        public override TemplateUnitNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// No TemplateTypeCode is assigned, so this default displays whatever the unset property
        /// returns.
        /// </summary>
        private readonly TemplateUnitNoConfigValue defaultValue = new TemplateUnitNoConfigValue();
    }

    [Serializable, RootEntity]
    public class TemplateUnitNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 单位类型
        /// </summary>
        [Label("单位类型"), MaxLength(80)]
        public static readonly Property<string> TemplateTypeCodeProperty = P<TemplateUnitNoConfigValue>.Register(e => e.TemplateTypeCode);

        /// <summary>
        /// 单位类型
        /// </summary>
        public string TemplateTypeCode
        {
            get { return GetProperty(TemplateTypeCodeProperty); }
            set { SetProperty(TemplateTypeCodeProperty, value); }
        }

        /// <summary>
        /// Returns the raw code with no label lookup, so the display matches the stored text
        /// exactly.
        /// </summary>
        public override string Display()
        {
            return this.TemplateTypeCode;
        }
    }
}
