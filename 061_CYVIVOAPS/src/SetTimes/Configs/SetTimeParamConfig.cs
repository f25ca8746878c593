/*
 * Declares a global setting that chooses how one set time is taken when several set times match,
 * with Max as the default mode. SetTimeParamConfig supplies the default value object, and
 * SetTimeParamConfigValue holds the single SetTimeMode field and displays it by its label.
 */
using System;
using System.ComponentModel;
using CYVIVO.APS.SetTimes.Configs;
using CYVIVO.APS.SetTimes.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SetTimes.Configs
{
    /// <summary>
    /// 设置时间参数配置项
    /// </summary>
    [DisplayName("设置时间参数配置项")]
    [Description("匹配多个设置时间时的取值规则")]
    public class SetTimeParamConfig : GlobalConfig<SetTimeParamConfigValue>
    {
        /// <summary>默认配置值
        /// 不同的配置项都具有与配置值相同的定义
        /// </summary>
        public override SetTimeParamConfigValue DefaultValue => defaultValue;
        /// <summary>
        /// Created once per config instance and returned by DefaultValue on every call, so changes
        /// made to the returned object stay in that default.
        /// </summary>
        private SetTimeParamConfigValue defaultValue { get; set; } = new SetTimeParamConfigValue { SetTimeMode = SetTimeMode.Max };
    }

    /// <summary>
    /// 设置时间参数配置项
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设置时间参数配置项")]
    public class SetTimeParamConfigValue : ConfigValue
    {
        /// <summary>
        /// 设置时间取值方法
        /// </summary>
        [Label("设置时间取值方法")]
        public static readonly Property<SetTimeMode> SetTimeModeProperty = P<SetTimeParamConfigValue>.Register(e => e.SetTimeMode);
        /// <summary>
        /// 设置时间取值方法
        /// </summary>
        public SetTimeMode SetTimeMode { get => GetProperty(SetTimeModeProperty); set => SetProperty(SetTimeModeProperty, value); }

        /// <summary>显示
        /// IConfigValue 接口字段默认实现
        /// </summary>
        public override string Display()
        {
            // Shows the label of the chosen mode rather than its member name or number.
            return SetTimeMode.ToLabel();
        }
    }
}
