/*
 * Computes a date interval, inclusive at both ends with either end open, from a period type and
 * the current clock, and raises PropertyChanged when values change. Setting DateRangeType stores
 * the type, then Calculate rewrites both ends from DateTime.Now, then one notification follows.
 * Calculate matches only exact enum values, so an OR-combined set of types leaves the stored ends
 * as they were. The ends are written straight into the backing fields by Calculate and the
 * two-value constructor, so only the BeginValue and EndValue setters announce their own changes.
 */
using System;
using System.ComponentModel;

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 日期范围的类型；设置后 DateRange 按当前时间计算起止值
    /// </summary>
    [Flags]
    public enum DateRangeType
    {
        /// <summary>
        /// Members from All onward are single bits, so they can be ORed into a set as
        /// ReportDataRangeTypes and WithDateRangeTypeSet do; each alias below carries the same
        /// number as its target and therefore behaves identically everywhere.
        /// </summary>
        None = 0,
        All = 1,
        Custom = 2,
        Today = 4,
        Yesterday = 8,
        CurrentWeek = 16,
        ThisWeek = CurrentWeek,
        LastWeek = 32,
        CurrentMonth = 64,
        ThisMonth = CurrentMonth,
        Month = 128,
        LastMonth = 256,
        CurrentYear = 512,
        InThisYear = CurrentYear,
        Day = 1024,
        Date = Day,
        Last = 2048,
        Range = 4096,
        Constant = 8192,
        Current = 16384,
        CurrentShift = 32768,
        CurrentWorkGroup = 65536,
        Recent = 131072,
        /// <summary>今天起的七天</summary>
        NextWeek = 262144,
        /// <summary>到今天结束为止（无开始值）</summary>
        UntilToday = 524288,
        /// <summary>从现在起（无结束值）</summary>
        FromNow = 1048576,
        /// <summary>今天与明天</summary>
        TodayToNextDay = 2097152,
        /// <summary>按小时（统计粒度）</summary>
        ByHour = 4194304,
        /// <summary>按季度（统计粒度）</summary>
        ByQuarter = 8388608,
        /// <summary>最近两周（含今天）</summary>
        LastTwoWeeks = 16777216,
        /// <summary>本季度</summary>
        CurrentQuarter = 33554432,
        /// <summary>最近三个月（含今天）</summary>
        LastThreeMonths = 67108864,

        // 调用方使用的同义名
        Unlimited = All, Full = All, AllDate = All, Open = All,
        /// <summary>
        /// All of these equal Custom, so assigning any of them as DateRangeType keeps whatever
        /// begin and end values are already stored.
        /// </summary>
        UserDefined = Custom, Literal = Custom, SpecifyRange = Custom, Interval = Custom, Closed = Custom,
        Body = Custom, byDate = Custom, LastCustomize = Custom, GreaterThanRight = Custom,
        LessThanAndEqual = Custom, OpenEnd = Custom, JustTo = Custom, ExceptLastDays = Custom,
        ThisDay = Today, PeriodThisMonth = CurrentMonth, WeekAgo = LastWeek,
        Latest = Recent, LastNDays = Recent, Past = Recent, Days = Recent,
        IncludingTodayAndBefore = UntilToday, UtilTodayBegin = UntilToday, FromNowTo = FromNow,
        /// <summary>
        /// These resolve to LastWeek, LastMonth and LastThreeMonths, so Calculate gives them those
        /// members' ranges: today minus seven days, minus one month, or minus three months, through
        /// the end of today.
        /// </summary>
        Last7Days = LastWeek, Latest30Day = LastMonth, Recent3Month = LastThreeMonths,
        今天 = Today, 本周 = CurrentWeek, 本月 = CurrentMonth, 上月 = LastMonth, 本季度 = CurrentQuarter, 本年 = CurrentYear,
        近两周 = LastTwoWeeks, 自定义 = Custom,
        /// <summary>
        /// ByYear, ByMonth and ByWeek share bits with the current-period members, so setting one as
        /// DateRangeType produces that period's range; ByDay equals Day, which Calculate has no
        /// case for, so the ends stay unchanged.
        /// </summary>
        ByYear = CurrentYear, ByMonth = CurrentMonth, ByWeek = CurrentWeek, ByDay = Day,
        /// <summary>报表可选的范围类型</summary>
        ReportDataRangeTypes = Today | Yesterday | CurrentWeek | LastWeek | CurrentMonth | LastMonth | CurrentYear | Custom,
    }

    /// <summary>
    /// 日期范围的精度
    /// </summary>
    public enum DateTimePart
    {
        /// <summary>
        /// The named members take 0 through 17 in declaration order, the aliases reuse those
        /// numbers, and Afternoon is set apart at 100.
        /// </summary>
        None,
        Date,
        Day,
        DateTime,
        DateOnly,
        Month,
        Year,
        Minute,
        Time,
        Seconds,
        CurrentWeek,
        ShortDate,
        Today,
        End,
        YearMonthDay,
        OnlyDate,
        EndOfDate,
        DatePart,

        // 调用方使用的同义名
        日 = Day, AbsoluteDate = Date, DateAndMinute = Minute, DateAndHourMinute = Minute,
        /// <summary>下午（12:00 起）</summary>
        Afternoon = 100,
    }

    /// <summary>
    /// 日期范围（两端包含，任一端可为空）
    /// </summary>
    [Serializable]
    public class DateRange : INotifyPropertyChanged
    {
        /// <summary>
        /// A null end means the range is open on that side; Calculate and the two-value constructor
        /// assign these fields directly, so those writes raise no event.
        /// </summary>
        private DateTime? _beginValue;
        private DateTime? _endValue;
        private DateRangeType _dateRangeType;

        /// <summary>
        /// Leaves the type at None and both ends null without running Calculate.
        /// </summary>
        public DateRange() { }

        /// <summary>
        /// Goes through the DateRangeType setter, so the ends are computed from the clock at
        /// construction time.
        /// </summary>
        public DateRange(DateRangeType dateRangeType)
        {
            this.DateRangeType = dateRangeType;
        }

        /// <summary>
        /// Stores the ends exactly as given, with no recalculation and no event.
        /// </summary>
        public DateRange(DateTime? beginValue, DateTime? endValue)
        {
            _dateRangeType = DateRangeType.Custom;
            _beginValue = beginValue;
            _endValue = endValue;
        }

        /// <summary>
        /// Keeps subscribers out of binary-serialized state, so a deserialized range starts with
        /// none.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>开始值属性（PropertyChanged 通知中的属性名为其 Name）</summary>
        public static readonly System.Reflection.PropertyInfo BeginValueProperty = typeof(DateRange).GetProperty(nameof(BeginValue));

        /// <summary>结束值属性（PropertyChanged 通知中的属性名为其 Name）</summary>
        public static readonly System.Reflection.PropertyInfo EndValueProperty = typeof(DateRange).GetProperty(nameof(EndValue));

        /// <summary>范围类型属性（PropertyChanged 通知中的属性名为其 Name）</summary>
        public static readonly System.Reflection.PropertyInfo DateRangeTypeProperty = typeof(DateRange).GetProperty(nameof(DateRangeType));

        /// <summary>
        /// 开始值
        /// </summary>
        public DateTime? BeginValue
        {
            get => _beginValue;
            // The value is stored before the event is raised, so a handler reading BeginValue sees
            // the new value; the event fires even when the value is unchanged.
            set { _beginValue = value; this.OnPropertyChanged(nameof(BeginValue)); }
        }

        /// <summary>
        /// 结束值
        /// </summary>
        public DateTime? EndValue
        {
            get => _endValue;
            set { _endValue = value; this.OnPropertyChanged(nameof(EndValue)); }
        }

        /// <summary>
        /// 精度
        /// </summary>
        public DateTimePart DateTimePart { get; set; } = DateTimePart.Date;

        /// <summary>
        /// 允许选择的范围类型
        /// </summary>
        public DateRangeType AllowDateRangeType { get; set; }

        /// <summary>
        /// 范围类型；设置为按当前时间计算的类型时同时设置起止值
        /// </summary>
        public DateRangeType DateRangeType
        {
            // Only a DateRangeType notification is raised here, so listeners on BeginValue or
            // EndValue are not told about ends that Calculate recomputed. Switching from Today to
            // Custom keeps today's bounds, because Custom falls to Calculate's default branch.
            get => _dateRangeType;
            set
            {
                _dateRangeType = value;
                this.Calculate(DateTime.Now);
                this.OnPropertyChanged(nameof(DateRangeType));
            }
        }

        /// <summary>
        /// Each end is the last whole second of its period (AddSeconds(-1)), so at 15:30 the Today
        /// case gives 00:00:00 through 23:59:59 of the same day.
        /// </summary>
        private void Calculate(DateTime now)
        {
            var today = now.Date;
            DateTime? begin = null, end = null;
            switch (_dateRangeType)
            {
                case DateRangeType.Today:
                    begin = today; end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.Yesterday:
                    begin = today.AddDays(-1); end = today.AddSeconds(-1); break;
                case DateRangeType.CurrentWeek:
                    // Weeks start on Monday: on a Wednesday (DayOfWeek 3), (3 + 6) % 7 = 2 steps
                    // back to Monday; on a Sunday (0), (0 + 6) % 7 = 6 steps back to the previous
                    // Monday.
                    begin = today.AddDays(-(((int)today.DayOfWeek + 6) % 7)); end = begin.Value.AddDays(7).AddSeconds(-1); break;
                case DateRangeType.LastWeek:
                    // Runs from seven days before today through the end of today, which spans
                    // eight calendar days.
                    begin = today.AddDays(-7); end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.CurrentMonth:
                    begin = new DateTime(today.Year, today.Month, 1); end = begin.Value.AddMonths(1).AddSeconds(-1); break;
                case DateRangeType.Month:
                case DateRangeType.LastMonth:
                    // Both members give the same day one month back through the end of today, not
                    // the previous calendar month.
                    begin = today.AddMonths(-1); end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.CurrentYear:
                    begin = new DateTime(today.Year, 1, 1); end = begin.Value.AddYears(1).AddSeconds(-1); break;
                case DateRangeType.NextWeek:
                    begin = today; end = today.AddDays(7).AddSeconds(-1); break;
                case DateRangeType.LastTwoWeeks:
                    begin = today.AddDays(-14); end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.CurrentQuarter:
                    // Month 8 gives (8 - 1) / 3 * 3 + 1 = 7, so the quarter spans months 7 through
                    // 9.
                    begin = new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1); end = begin.Value.AddMonths(3).AddSeconds(-1); break;
                case DateRangeType.LastThreeMonths:
                    begin = today.AddMonths(-3); end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.UntilToday:
                    // Only the end is set, so the start stays open.
                    end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.FromNow:
                    // The start keeps the current time of day rather than midnight, and the end
                    // stays open.
                    begin = now; break;
                case DateRangeType.TodayToNextDay:
                    begin = today; end = today.AddDays(2).AddSeconds(-1); break;
                // Both ends are cleared to null.
                case DateRangeType.All:
                case DateRangeType.None:
                    break;
                default:
                    // Returning before the assignments below keeps the stored begin and end
                    // values.
                    return; // 自定义等：保留已有的值
            }
            _beginValue = begin;
            _endValue = end;
        }

        protected virtual void OnPropertyChanged(string propertyName)
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// A null end formats as an empty string, so UntilToday prints as " ~ " followed by only
        /// the end value.
        /// </summary>
        public override string ToString() => $"{_beginValue:yyyy-MM-dd HH:mm:ss} ~ {_endValue:yyyy-MM-dd HH:mm:ss}";
    }
}

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 日期范围类型的扩展方法
    /// </summary>
    public static class DateRangeTypeExtension
    {
        /// <summary>与其它范围类型合并为一组（允许选择的范围类型）</summary>
        public static DateRangeType WithDateRangeTypeSet(this DateRangeType value, params DateRangeType[] others)
        {
            // ORs every supplied type into the value; Today with Yesterday gives 4 | 8 = 12, and
            // null others returns the value unchanged.
            if (others != null) foreach (var o in others) value |= o;
            return value;
        }
    }
}
