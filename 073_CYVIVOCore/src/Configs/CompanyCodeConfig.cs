/*
 * Defines the global configuration entry that holds the company code, along with its value type.
 * CompanyCodeSegmentAlgorithm reads this entry through ConfigService.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Core.Configs
{
    /// <summary>
    /// 公司代码配置项
    /// </summary>
    [DisplayName("公司代码配置项")]
    [Description("公司代码配置项")]
    public class CompanyCodeConfig : GlobalConfig<CompanyCodeConfigValue>
    {
        /// <summary>
        /// One default instance is created per config object and returned on every DefaultValue
        /// read, so all callers share that same instance.
        /// </summary>
        private readonly CompanyCodeConfigValue defaultValue = new CompanyCodeConfigValue();
        public override CompanyCodeConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("公司代码配置项值")]
    public class CompanyCodeConfigValue : ConfigValue
    {
        /// <summary>
        /// 公司代码
        /// </summary>
        [Label("公司代码")]
        public static readonly Property<string> ComplayCodeProperty = P<CompanyCodeConfigValue>.Register(e => e.CompanyCode);

        /// <summary>
        /// The value is stored through ComplayCodeProperty, the field registered for this accessor.
        /// </summary>
        public string CompanyCode { get => GetProperty(ComplayCodeProperty); set => SetProperty(ComplayCodeProperty, value); }

    }
}
