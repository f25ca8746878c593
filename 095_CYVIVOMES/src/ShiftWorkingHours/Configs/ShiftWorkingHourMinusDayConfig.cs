/*
 * Declares a module setting holding one optional number of days. Its config class defaults the
 * number to unset, and its value class stores it as a managed property and renders it as text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CYVIVO.MES.ShiftWorkingHours.Configs
{
    /// <summary>
    /// 领班录入工时调整天数设置
    /// </summary>
    [DisplayName("领班录入工时调整天数设置")]
    [Description("领班录入工时调整天数设置：减少天数")]
    public class ShiftWorkingHourMinusDayConfig : ModuleConfig<ShiftWorkingHourMinusDayConfigValue>
    {
        /// <summary>
        /// Returns the same instance on every call for a given config object, so changing its
        /// AdjustDay also changes the default seen by later reads.
        /// </summary>
        public override ShiftWorkingHourMinusDayConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
        private readonly ShiftWorkingHourMinusDayConfigValue defaultValue = new ShiftWorkingHourMinusDayConfigValue
        {
            AdjustDay = null
        };
    }

    /// <summary>
    /// 领班录入工时调整天数设置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("领班录入工时调整天数设置")]
    public class ShiftWorkingHourMinusDayConfigValue : ConfigValue
    {
        /// <summary>
        /// 调整天数
        /// </summary>
        [Label("调整天数")]
        public static readonly Property<decimal?> AdjustDayProperty = P<ShiftWorkingHourMinusDayConfigValue>.Register(e => e.AdjustDay);
        public decimal? AdjustDay
        {
            get
            {
                return GetProperty(AdjustDayProperty);
            }
            set
            {
                SetProperty(AdjustDayProperty, value);
            }
        }  
        /// <summary>
        /// Produces the number followed by a semicolon: 3 gives "3;" and 2.0 keeps its scale as
        /// "2.0;". The conversion uses the current culture, so 1.5 may read "1,5;". An unset value
        /// gives an empty string.
        /// </summary>
        public override string Display()
        {
            if (AdjustDay.HasValue)
            {
                return AdjustDay.ToString() + ";";
            }
            else
            {
                return "";
            }
        }
    }
}
