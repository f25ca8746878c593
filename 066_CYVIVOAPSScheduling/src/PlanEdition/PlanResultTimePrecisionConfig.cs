/*
 * Defines a module setting for the time precision used when plan versions are compared, with
 * seconds as the default. The value class stores the precision and a System.Drawing.Color, both as
 * registered properties, and displays itself through the precision's label alone.
 */
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.Drawing;

namespace CYVIVO.APS.Scheduling.PlanEdition
{
    /// <summary>
    /// 计划签核结果实体时间精度
    /// </summary>
    [DisplayName("对比计划时间精度")]
    [Description("用对比版本计划时，设置时刻的对比精度")]
    public class PlanResultTimePrecisionConfig : ModuleConfig<PlanResultTimePrecisionConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override PlanResultTimePrecisionConfigValue DefaultValue
        {
            get
            {
                // Hands back the same instance on every read, so changes made through it persist
                // as the default for this config object.
                return this.defaultValue;
            }
        }

        /// <summary>
        /// Only TimePrecision is set here, so AddColor keeps whatever initial value its property
        /// registration gives it.
        /// </summary>
        private PlanResultTimePrecisionConfigValue defaultValue { get; set; } = new PlanResultTimePrecisionConfigValue
        {
            TimePrecision = TimePrecisionType.Second
        };
    }

    /// <summary>
    /// 计划签核结果实体时间精度配置值实体
    /// </summary>
    [Serializable, RootEntity]
    [Label("对比计划时间精度")]
    public class PlanResultTimePrecisionConfigValue : ConfigValue
    {
        /// <summary>
        /// 时间精度
        /// </summary>
        [Label("时间精度")]
        public static readonly Property<TimePrecisionType> TimePrecisionProperty = P<PlanResultTimePrecisionConfigValue>.Register(e => e.TimePrecision);
        /// <summary>
        /// 时间精度
        /// </summary>
        public TimePrecisionType TimePrecision
        {
            get { return GetProperty(TimePrecisionProperty); }
            set { SetProperty(TimePrecisionProperty, value); }
        }

        /// <summary>
        /// 新增颜色
        /// </summary>
        [Label("新增颜色")]
        public static readonly Property<Color> AddColorProperty = P<PlanResultTimePrecisionConfigValue>.Register(e => e.AddColor);
        /// <summary>
        /// 新增颜色
        /// </summary>
        public Color AddColor
        {
            get { return GetProperty(AddColorProperty); }
            set { SetProperty(AddColorProperty, value); }
        }

        /// <summary>
        /// 重写Display方法
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // The text shown for the setting comes only from the precision enum's label, and
            // AddColor plays no part in it.
            return TimePrecision.ToLabel();
        }
    }
}
