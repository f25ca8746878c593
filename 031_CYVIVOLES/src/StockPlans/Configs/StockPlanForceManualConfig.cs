/*
 * Pairs a module configuration with its value entity for resources that are forced to manual
 * preparation. The ModuleConfig subclass only supplies the default, and the value class stores an
 * enable flag and a comma-separated name string.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.StockPlans.Configs
{
    /// <summary>
    /// 启用后，所配置资源（名称逗号分隔）强制手动备料
    /// </summary>
    [DisplayName("强制手动备料资源配置")]
    [Description("启用后，所配置资源（名称逗号分隔）强制手动备料")]
    public class StockPlanForceManualConfig : ModuleConfig<StockPlanForceManualConfigValue>
    {
        /// <summary>
        /// Created once per config object; DefaultValue returns this same instance on every read
        /// rather than a new copy.
        /// </summary>
        private readonly StockPlanForceManualConfigValue defaultValue = new StockPlanForceManualConfigValue
        {
            IsEnabled = false,
            ResourceNames = null,
        };

        public override StockPlanForceManualConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }

    /// <summary>
    /// 强制手动备料资源配置值
    /// </summary>
    [RootEntity]
    [Label("强制手动备料资源配置")]
    [Serializable]
    public class StockPlanForceManualConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        [Label("是否启用")]
        public static readonly Property<bool> IsEnabledProperty = P<StockPlanForceManualConfigValue>.Register(e => e.IsEnabled);
        public bool IsEnabled
        {
            get { return this.GetProperty(IsEnabledProperty); }
            set { this.SetProperty(IsEnabledProperty, value); }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> ResourceNamesProperty = P<StockPlanForceManualConfigValue>.Register(e => e.ResourceNames);
        /// <summary>
        /// One raw string rather than a list, and splitting on commas is up to the reader. Because
        /// the default is null, an enabled setting with no names still has to be handled.
        /// </summary>
        public string ResourceNames
        {
            get { return this.GetProperty(ResourceNamesProperty); }
            set { this.SetProperty(ResourceNamesProperty, value); }
        }
    }
}
