/*
 * Declares a module configuration holding a single flag. Its ModuleConfig subclass supplies a
 * disabled default, and its value class stores the flag through a registered property.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.StockPlans.Configs
{
    /// <summary>
    /// 启用后，备料资源只列出当前员工的资源
    /// </summary>
    [DisplayName("备料计划资源配置")]
    [Description("启用后，备料资源只列出当前员工的资源")]
    public class StockPlanResourceConfig : ModuleConfig<StockPlanResourceConfigValue>
    {
        /// <summary>
        /// Created once per config object and returned by every DefaultValue read; only the flag is
        /// set, and it is off.
        /// </summary>
        private readonly StockPlanResourceConfigValue defaultValue = new StockPlanResourceConfigValue
        {
            IsEnabledResource = false,
        };

        public override StockPlanResourceConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }

    /// <summary>
    /// 备料计划资源配置值
    /// </summary>
    [RootEntity]
    [Label("备料计划资源配置")]
    [Serializable]
    public class StockPlanResourceConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否按员工资源
        /// </summary>
        [Label("是否按员工资源")]
        public static readonly Property<bool> IsEnabledResourceProperty = P<StockPlanResourceConfigValue>.Register(e => e.IsEnabledResource);
        /// <summary>
        /// Unlike the other stock-plan configs, this value carries no resource-name string, only
        /// the flag.
        /// </summary>
        public bool IsEnabledResource
        {
            get { return this.GetProperty(IsEnabledResourceProperty); }
            set { this.SetProperty(IsEnabledResourceProperty, value); }
        }
    }
}
