/*
 * Declares a module configuration holding one flag that says whether submitting a grass-silk
 * scheduling should also generate a twisting scheduling plan. TwistingConfig supplies the default
 * and TwistingConfigValue holds the flag.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.ProductionSchedulings.Configs
{
    /// <summary>
    /// 加捻排产配置
    /// </summary>
    /// 
    [DisplayName("加捻排产配置")]
    [Description("用于草丝排产提交后是否自动生成加捻排产计划")]
    public class TwistingConfig : ModuleConfig<TwistingConfigValue>
    {
        /// <summary>
        /// The default turns automatic twisting generation off until the configuration is changed.
        /// </summary>
        public override TwistingConfigValue DefaultValue { get; } = new TwistingConfigValue { IsGenerateTwisting = false };
    }


    /// <summary>
    /// 加捻排产配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("加捻排产配置")]
    public class TwistingConfigValue : ConfigValue
    {

        #region 自动生成加捻排产
        [Label("自动生成加捻排产")]
        public static readonly Property<bool> IsGenerateTwistingProperty = P<TwistingConfigValue>.Register(e => e.IsGenerateTwisting);
        /// <summary>
        /// 自动生成加捻排产
        /// </summary>
        public bool IsGenerateTwisting { get => GetProperty(IsGenerateTwistingProperty); set => SetProperty(IsGenerateTwistingProperty, value); }
        #endregion
    }
}
