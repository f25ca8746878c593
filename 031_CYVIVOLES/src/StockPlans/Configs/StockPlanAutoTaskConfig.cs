/*
 * Pairs a module configuration with its value entity. The ModuleConfig subclass only supplies the
 * default, and the value class stores an enable flag and a comma-separated resource-name string
 * through registered properties.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.StockPlans.Configs
{
    /// <summary>
    /// 启用后，自动生成备料单只处理所配置资源（名称逗号分隔）的备料计划
    /// </summary>
    [DisplayName("备料计划自动任务配置")]
    [Description("启用后，自动生成备料单只处理所配置资源（名称逗号分隔）的备料计划")]
    public class StockPlanAutoTaskConfig : ModuleConfig<StockPlanAutoTaskConfigValue>
    {
        /// <summary>
        /// Built once per config object and returned by every DefaultValue read, so callers share
        /// this one instance rather than getting a fresh copy.
        /// </summary>
        private readonly StockPlanAutoTaskConfigValue defaultValue = new StockPlanAutoTaskConfigValue
        {
            IsEnabled = false,
            ResourceNames = null,
        };

        public override StockPlanAutoTaskConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }

    /// <summary>
    /// 备料计划自动任务配置值
    /// </summary>
    [RootEntity]
    [Label("备料计划自动任务配置")]
    [Serializable]
    public class StockPlanAutoTaskConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        [Label("是否启用")]
        public static readonly Property<bool> IsEnabledProperty = P<StockPlanAutoTaskConfigValue>.Register(e => e.IsEnabled);
        public bool IsEnabled
        {
            get { return this.GetProperty(IsEnabledProperty); }
            set { this.SetProperty(IsEnabledProperty, value); }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> ResourceNamesProperty = P<StockPlanAutoTaskConfigValue>.Register(e => e.ResourceNames);
        /// <summary>
        /// Kept as one raw string, and splitting it on commas is left to the reader. The default is
        /// null, so a reader must handle a missing list even when IsEnabled is true.
        /// </summary>
        public string ResourceNames
        {
            get { return this.GetProperty(ResourceNamesProperty); }
            set { this.SetProperty(ResourceNamesProperty, value); }
        }
    }
}
