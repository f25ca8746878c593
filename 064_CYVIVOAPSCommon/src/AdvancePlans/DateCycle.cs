/*
 * Splits a date range into consecutive day, week, month or quarter sections for the advanced-plan
 * timeline and formats each section as a caption. CreateSections is the entry point: it picks the
 * branch for the requested DateCycleType and builds DateCycle objects whose From and To are both
 * inclusive. For weeks it first widens the range to whole Monday-to-Sunday weeks through
 * GetWeekStartDate and GetWeekEndDate, then trims the outer weeks back to the range with
 * SetWeekDate. After that, Hours, GetText and ToString read only a section's own From, To and
 * SectionType.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// 高级计划甘特图显示时间单位枚举值
    /// </summary>
    public enum DateCycleType
    {
        /// <summary>
        /// 日
        /// </summary>
        [Label("日")]
        Day = 0,

        /// <summary>
        /// 周
        /// </summary>
        [Label("周")]
        Week = 5,

        /// <summary>
        /// 月
        /// </summary>
        [Label("月")]
        Month = 10,

        /// <summary>
        /// 季度
        /// </summary>
        [Label("季")]
        Quarter = 15,
        /// <summary>
        /// An alias of Day with the same value 0; parsing either name gives the same value, and
        /// turning 0 back into a name may return either one.
        /// </summary>
        天 = Day,
    }

    /// <summary>
    /// One inclusive period of the timeline. From and To are only set outside the constructor by
    /// SetWeekDate, which clips the first and last week.
    /// </summary>
    public class DateCycle
    {
        /// <summary>
        /// SectionType only selects the caption format and is not checked against the span, so
        /// nothing forces a Month section to cover a calendar month.
        /// </summary>
        public DateCycle(System.DateTime from, System.DateTime to, DateCycleType sectionType = DateCycleType.Month)
        {
            // Equal From and To are allowed, which is how a Day section is built; only a reversed
            // pair throws.
            if (from > to) throw new ArgumentException("开始时间不允许大于结束时间");
            this.From = from;
            this.To = to;
            this.SectionType = sectionType;
        }

        /// <summary>
        /// The private setters stop outside callers from moving a section, but SetWeekDate rewrites
        /// them, so a week's From can be mid-week and its To earlier than the Sunday.
        /// </summary>
        public DateTime From { get; private set; }
        public DateTime To { get; private set; }

        /// <summary>
        /// 时间段共计时间小时数
        /// </summary>
        public double Hours
        {
            // To is the last day itself, not the day after, so one day is added to count it: a
            // full day period gives 24 hours and a 31-day month gives 744 hours.
            get
            {
                // Time-of-day parts are not stripped: a From at 08:00 on its first day takes 8
                // hours off the total.
                var SectionDate = To.AddDays(1).Subtract(From);
                return SectionDate.TotalHours;
            }
        }

        /// <summary>
        /// Uses From's year and month whatever SectionType is, so a week that crosses into a new
        /// month is named after the month it starts in.
        /// </summary>
        public string GetMonth()
        {
            return From.ToString("yyyyMM");
        }

        public DateCycleType SectionType { get; private set; }

        /// <summary>
        /// Month, Week and Quarter get their own formats, and every other type, Day included, falls
        /// to the culture-dependent short date; for weeks both ends are joined by a dash on one
        /// line.
        /// </summary>
        public string GetText()
        {
            // The quarter number uses integer division, From.Month / 3 + 1; for the quarter starts
            // CreateSections produces, months 1, 4, 7 and 10 give 1, 2, 3 and 4.
            if (SectionType == DateCycleType.Month)
                return From.ToString(DateTimeFormat.YYYYMM);
            else if (SectionType == DateCycleType.Week)
                return From.ToString(DateTimeFormat.MMdd1) + "-" + To.ToString(DateTimeFormat.MMdd1);
            else if (SectionType == DateCycleType.Quarter)
                return string.Format(@"第{0}季", (From.Month / 3) + 1);
            else
                return From.ToShortDateString();
        }

        /// <summary>
        /// Mirrors GetText except for weeks, where both ends use the YYYMMdd2 pattern and are
        /// separated by CR LF, giving a two-line caption.
        /// </summary>
        public override string ToString()
        {
            if (SectionType == DateCycleType.Month)
                return From.ToString(DateTimeFormat.YYYYMM);
            else if (SectionType == DateCycleType.Week)
                return From.ToString(DateTimeFormat.YYYMMdd2) + "\r\n" + To.ToString(DateTimeFormat.YYYMMdd2);
            else if (SectionType == DateCycleType.Quarter)
                return string.Format(@"第{0}季", (From.Month / 3) + 1);
            else
                return From.ToShortDateString();
        }

        /// <summary>
        /// 创建时间段
        /// </summary>
        /// <param name="fromDate">开始日期</param>
        /// <param name="toDate">结束日期</param>
        /// <param name="timeType">时间段类型，支持日、周、月、季</param>
        /// <returns></returns>
        public static List<DateCycle> CreateSections(System.DateTime fromDate, System.DateTime toDate, DateCycleType timeType = DateCycleType.Month)
        {
            List<DateCycle> listDateSection = new List<DateCycle>();

            #region 初始化变量

            DateTime yearMonth = fromDate.Date; // 日期
            DateTime endYearMonth = toDate.Date; // 日期。日期，保证包含指定的【结束日期】

            #endregion

            if (timeType == DateCycleType.Quarter)
            {
                // Moves back to the first day of the quarter. For month 5, day 17: (5-1)%3 = 1, so
                // one month back to month 4 day 17, then AddDays(1-17) gives month 4 day 1.
                // fromDate is not truncated, so its time of day stays on every quarter's From.
                DateTime yearMonth1 = fromDate.AddMonths(-((fromDate.Month - 1) % 3)).AddDays(1 - fromDate.Day);
                DateTime yearMonth2 = toDate.AddMonths(-((toDate.Month - 1) % 3)).AddDays(1 - toDate.Day);
                // The <= includes the quarter that holds toDate, so a range inside one quarter
                // still yields exactly one section.
                for (DateTime startDate = yearMonth1; startDate.Date <= yearMonth2.Date; startDate = startDate.AddMonths(3))
                {
                    // Each quarter ends the day before the next one starts, for example month 4
                    // day 1 up to month 6 day 30.
                    DateCycle dateSection = new DateCycle(startDate, startDate.AddMonths(3).AddDays(-1), DateCycleType.Quarter);

                    listDateSection.Add(dateSection);
                }
            }
            else if (timeType == DateCycleType.Month)
            {
                // 月
                yearMonth = fromDate.Date.AddDays(1 - fromDate.Day);
                // Steps month by month from the first of fromDate's month. The strict < against
                // the untruncated toDate includes toDate's month, unless toDate is midnight on the
                // first, in which case that month is left out.
                for (; yearMonth < toDate; yearMonth = yearMonth.AddMonths(1))
                {
                    // AddMonths(1).AddDays(-1) gives the month's last day, such as 30 for a 30-day
                    // month, so the section covers the whole month inclusively.
                    DateCycle dateSection = new DateCycle(yearMonth, yearMonth.AddMonths(1).AddDays(-1), DateCycleType.Month);

                    listDateSection.Add(dateSection);
                }
            }
            else if (timeType == DateCycleType.Week)
            {
                yearMonth = GetWeekStartDate(fromDate);
                endYearMonth = GetWeekEndDate(toDate);
                // The strict < still reaches the last week, because endYearMonth is a Sunday and
                // that week's Monday is six days earlier; the Monday after it fails the test.
                for (; yearMonth.Date < endYearMonth.Date; yearMonth = yearMonth.AddDays(7))
                {
                    DateCycle dateSection = new DateCycle(yearMonth, yearMonth.AddDays(6), DateCycleType.Week);

                    listDateSection.Add(dateSection);
                }

                // Trims the outer weeks to the requested range. A fromDate on a Wednesday makes
                // the first section start on that Wednesday instead of the Monday two days
                // earlier.
                SetWeekDate(listDateSection, fromDate, toDate);
            }
            else if (timeType == DateCycleType.Day)
            {
                // Compares truncated dates, so both end days are included: days 3 to 5 yield three
                // one-day sections with From equal to To.
                for (; yearMonth <= endYearMonth; yearMonth = yearMonth.AddDays(1))
                {
                    DateCycle dateSection = new DateCycle(yearMonth, yearMonth, DateCycleType.Day);

                    listDateSection.Add(dateSection);
                }
            }
            // The list is empty when no loop runs, for example a Day range whose fromDate is after
            // toDate, or a type value outside the four handled.
            return listDateSection;
        }

        /// <summary>
        /// 设置周的开始日期和结束日期
        /// </summary>
        /// <param name="listDateSection"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        private static void SetWeekDate(List<DateCycle> listDateSection, System.DateTime fromDate, System.DateTime toDate)
        {
            // Only the first and last sections are touched. An empty list is left alone, and a
            // single week can have both of its ends clipped.
            if (listDateSection.Count > 0)
            {
                if (listDateSection[0].From < fromDate)
                    listDateSection[0].From = fromDate;
                if (listDateSection[listDateSection.Count - 1].To > toDate)
                    listDateSection[listDateSection.Count - 1].To = toDate;
            }
        }


        /// <summary>
        /// 取某日周开始日期
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        private static System.DateTime GetWeekStartDate(System.DateTime date)
        {
            // Returns the Monday on or before the date and counts Sunday as the last day of the
            // week, so Sunday goes back 6 days and Wednesday goes back 2.
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Friday:
                    return date.AddDays(-4);
                case DayOfWeek.Monday:
                    return date.AddDays(0);
                case DayOfWeek.Saturday:
                    return date.AddDays(-5);
                case DayOfWeek.Sunday:
                    return date.AddDays(-6);
                case DayOfWeek.Thursday:
                    return date.AddDays(-3);
                case DayOfWeek.Tuesday:
                    return date.AddDays(-1);
                case DayOfWeek.Wednesday:
                    return date.AddDays(-2);
                default:
                    return date.AddDays(0);
            }
        }

        /// <summary>
        /// 取某日所在周的结束日
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        private static DateTime GetWeekEndDate(DateTime date)
        {
            // Mirrors GetWeekStartDate by moving forward to the Sunday on or after the date. For
            // every weekday the two offsets add up to 6, for example Thursday gives -3 and +3, so
            // start and end are six days apart.
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Friday:
                    return date.AddDays(2);
                case DayOfWeek.Monday:
                    return date.AddDays(6);
                case DayOfWeek.Saturday:
                    return date.AddDays(1);
                case DayOfWeek.Sunday:
                    return date.AddDays(0);
                case DayOfWeek.Thursday:
                    return date.AddDays(3);
                case DayOfWeek.Tuesday:
                    return date.AddDays(5);
                case DayOfWeek.Wednesday:
                    return date.AddDays(4);
                default:
                    return date.AddDays(0);
            }
        }
    }
}
