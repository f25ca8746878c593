/*
 * Builds a date code segment from the current local time in the format chosen by a DateConfig, and
 * checks whether a slice of an existing code fits that format. GetStartSegment, GetEndSegment and
 * GenerateSegment all call GetDateSegment. GetDateSegment reads the format through GetConfig,
 * which takes it from Context.Config and throws a ValidationException when that is missing or is
 * not a DateConfig. Within one GenerateSegment call the date is read once, so all qty entries are
 * the same string. DateConfig defaults to yyyyMMdd and is stored as a JSON text holding the enum's
 * integer value, written by ToString and read back by Initialize.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
    /// <summary>
    /// 时间编码算法
    /// </summary>
    [Algorithm("时间编码算法", typeof(DateConfig), AlgorithmType.Common)]
    [RootEntity]
    [Serializable]
    public class Date : ICodeAlgorithm, ICodeAlgorithmValidate
    {
        /// <summary>
        /// Created in the constructor as a CommonContext; its Config must hold a DateConfig before
        /// any segment method runs, or GetConfig throws.
        /// </summary>
        public IContext Context { get; }

        public Date()
        {
            Context = new CommonContext();
        }

        public string GetStartSegment()
        {
            return GetDateSegment();
        }

        public string GetEndSegment(int qty)
        {
            // qty is only range-checked here; the end segment does not depend on it because the
            // date does not advance across a batch.
            if (qty < 1)
            {
                throw new ValidationException("生成序列的数量：{0} 小于 1".L10nFormat(qty));
            }
            return GetDateSegment();
        }

        public IEnumerable<string> GenerateSegment(int qty)
        {
            if (qty < 1)
            {
                throw new ValidationException("生成序列的数量：{0} 小于 1".L10nFormat(qty));
            }
            string seg = GetDateSegment();
            List<string> result = new List<string>();
            for (int i = 0; i < qty; i++)
            {
                result.Add(seg);
            }
            return result;
        }

        public bool ValidateSegment(string validateValue, int startIndex, out int length)
        {
            bool result = false;
            DateConfig config = GetConfig();
            // The expected length is the character count of the enum member's name, so each name
            // must be as long as the text it produces: yMMdd gives 5, yyWW gives 4 and yyyyWW
            // gives 6.
            length = config.DateFormat.ToString().Length;
            // When the slice would run past the end of the value, the result stays false, but
            // length has already been set.
            if (startIndex + length <= validateValue.Length)
            {
                string segment = validateValue.Substring(startIndex, length);
                switch (config.DateFormat)
                {
                    case DateFormat.yMMdd:
                        // In yMMdd the digits are year, month, day, so characters 1-2 are read as
                        // the month and 3-4 as the day, with only the upper bounds checked; e.g.
                        // "40305" gives month 3 and day 5.
                        result = int.TryParse(segment, out _)
                            && Convert.ToInt32(segment.Substring(1, 2)) < 13
                            && Convert.ToInt32(segment.Substring(3, 2)) < 32;
                        break;
                    case DateFormat.yyWW:
                        // Characters 0-1 are the year and 2-3 the week, which must be below 54;
                        // e.g. "2409" gives week 9.
                        result = int.TryParse(segment, out _)
                            && Convert.ToInt32(segment.Substring(2, 2)) < 54;
                        break;
                    case DateFormat.yyyyWW:
                        result = int.TryParse(segment, out _)
                            && Convert.ToInt32(segment.Substring(4, 2)) < 54;
                        break;
                    default:
                        // Any other format is checked by exact parsing with the enum name as the
                        // custom format string, under the invariant culture.
                        result = DateTime.TryParseExact(segment, config.DateFormat.ToString(), CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out _);
                        break;
                }
            }
            return result;
        }

        protected string GetDateSegment()
        {
            string seg = string.Empty;
            DateConfig config = GetConfig();
            // Uses local time, not UTC, so the segment follows the server's clock and time zone.
            DateTime now = DateTime.Now;
            switch (config.DateFormat)
            {
                case DateFormat.yMMdd:
                    // The two-digit year is formatted first and its leading digit removed, leaving
                    // only the last digit of the year; e.g. 2024-03-05 gives "240305", then
                    // "40305".
                    seg = now.ToString("yyMMdd");
                    seg = seg.Substring(1);
                    break;
                case DateFormat.yyWW:
                    // The two-digit year and the week number, each padded to two digits; e.g. 2024
                    // in week 9 gives "2409".
                    seg = "{0:D2}{1:D2}".FormatArgs(now.Year % 100, GetWeekOfYear(now));
                    break;
                case DateFormat.yyyyWW:
                    // The full year followed by the two-digit week; e.g. "202409".
                    seg = "{0}{1:D2}".FormatArgs(now.Year, GetWeekOfYear(now));
                    break;
                default:
                    // The enum name is used directly as a custom format string; e.g. yyyyMMdd on
                    // 2024-03-05 gives "20240305".
                    seg = now.ToString(config.DateFormat.ToString());
                    break;
            }
            return seg;
        }

        private int GetWeekOfYear(DateTime dateTime)
        {
            // Week 1 is the week holding January 1, and weeks start on Monday; e.g. with January
            // 1, 2024 on a Monday, January 8 falls in week 2.
            return new GregorianCalendar().GetWeekOfYear(dateTime, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
        }

        private DateConfig GetConfig()
        {
            // The as-cast turns a config of another type into null, so a missing config and a
            // config of the wrong type raise the same error.
            var config = Context.Config as DateConfig;
            if (config == null)
            {
                throw new ValidationException("算法配置类为 Null".L10N());
            }
            return config;
        }
    }
    /// <summary>
    /// 日期配置类
    /// </summary>
    [RootEntity]
    [DisplayMember("DateFormat")]
    [Serializable]
    public class DateConfig : AlgorithmConfig
    {
        public DateConfig()
        {
            // New configs start as yyyyMMdd until Initialize or a setter changes the value.
            DateFormat = DateFormat.yyyyMMdd;
        }

        /// <summary>
        /// 时间格式
        /// </summary>
        [Label("格式")]
        public static readonly Property<DateFormat> DateFormatProperty = P<DateConfig>.Register(
            e => e.DateFormat, new PropertyMetadata<DateFormat> { });
        /// <summary>
        /// 可用时间字符格式
        /// </summary>
        public DateFormat DateFormat
        {
            get { return GetProperty(DateFormatProperty); }
            set { SetProperty(DateFormatProperty, value); }
        }

        public override void Initialize(string value)
        {
            // Blank input leaves the current format unchanged, which is the yyyyMMdd default on a
            // fresh instance.
            if (string.IsNullOrWhiteSpace(value)) return;
            dynamic config = new JDynamics.JDynamic(value);
            // The JSON holds the enum's integer value, which is cast back; this mirrors ToString.
            DateFormat = (DateFormat)config.DateFormat;
        }

        public override string ToString()
        {
            // The doubled braces are literal braces in the output; e.g. the result is
            // {"DateFormat":N}, where N is the enum's integer value.
            return "{{\"DateFormat\":{0}}}".FormatArgs((int)DateFormat);
        }

    }
}
