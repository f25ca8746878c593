/*
 * Defines a module setting that holds a number of days, with a default of 7, and a value entity
 * that stores the day count and shows it as text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.SPC.Configs
{
    [DisplayName("配置录入数据查看的天数")]
    [Description("配置查看哪几天的录入数据")]
    public class ViewInputDataConfig : ModuleConfig<ViewInputDataConfigValue>
    {
        /// <summary>
        /// Created once per config instance, so DefaultValue returns the same object on every read
        /// and changes made to it persist.
        /// </summary>
        private ViewInputDataConfigValue defaultValue { get; set; } = new ViewInputDataConfigValue()
        {
             Day=7
        };
        public override ViewInputDataConfigValue DefaultValue => defaultValue;
    }

    [Label("录入数据查看天数配置值")]
    [RootEntity]
    [Serializable]
    public class ViewInputDataConfigValue : ConfigValue
    {
        [Label("天数")]
        public static readonly Property<int?> DayProperty = P<ViewInputDataConfigValue>.Register(e => e.Day);
        public int? Day
        {
            get => GetProperty(DayProperty);
            set => SetProperty(DayProperty, value);
        }

        public override string Display()
        {
            // Yields null, not an empty string, when Day is unset.
            return this.Day?.ToString();
        }
    }
}
