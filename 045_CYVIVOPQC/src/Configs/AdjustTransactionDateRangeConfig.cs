/*
 * Defines a module setting that holds an optional begin and end date-time for adjusting
 * transaction dates, together with a display text for that setting.
 * AdjustTransactionDateRangeConfig supplies the default value, and
 * AdjustTransactionDateRangeConfigValue stores the two dates as managed properties.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.QMS.QualityExceptions.Lawns;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 调整事务交易日期配置项
    /// </summary>
    [DisplayName("调整事务交易日期配置项")]
    [Description("调整事务交易日期配置项")]
    public class AdjustTransactionDateRangeConfig : ModuleConfig<AdjustTransactionDateRangeConfigValue>
    {
        public override AdjustTransactionDateRangeConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// The default value sets neither date, so both BeginDate and EndDate start as null until a
        /// value is configured.
        /// </summary>
        private readonly AdjustTransactionDateRangeConfigValue defaultValue = new AdjustTransactionDateRangeConfigValue { 
            };
    }

    /// <summary>
    /// 调整事务交易日期配置值
    /// </summary>
    [Serializable, RootEntity]
    [Label("调整事务交易日期配置值")]
    public class AdjustTransactionDateRangeConfigValue : ConfigValue
    {
        [Label("开始日期")]
        public static readonly Property<DateTime?> BeginDateProperty = P<AdjustTransactionDateRangeConfigValue>.Register(e => e.BeginDate);
        public DateTime? BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        [Label("结束日期")]
        public static readonly Property<DateTime?> EndDateProperty = P<AdjustTransactionDateRangeConfigValue>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        /// <summary>
        /// Builds the display text from only the day of the month and the time of day of each date,
        /// so the month and year never appear in it.
        /// </summary>
        public override string Display()
        {
            // The parts are plain integers without zero padding, so a begin value on day 5 at
            // 8:30:00 shows as 5日 8:30:0.
            var b = "{0}日 {1}:{2}:{3}".FormatArgs(BeginDate?.Day, BeginDate?.Hour, BeginDate?.Minute, BeginDate?.Second);
            var e = "{0}日 {1}:{2}:{3}".FormatArgs(EndDate?.Day, EndDate?.Hour, EndDate?.Minute, EndDate?.Second);
            return "开始日期:{0}，结束日期:{1}".FormatArgs(b, e);
        }
    }
}
