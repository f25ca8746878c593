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
    }

    /// <summary>
    /// 日期范围的精度
    /// </summary>
    public enum DateTimePart
    {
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
    }

    /// <summary>
    /// 日期范围（两端包含，任一端可为空）
    /// </summary>
    [Serializable]
    public class DateRange : INotifyPropertyChanged
    {
        private DateTime? _beginValue;
        private DateTime? _endValue;
        private DateRangeType _dateRangeType;

        public DateRange() { }

        public DateRange(DateRangeType dateRangeType)
        {
            this.DateRangeType = dateRangeType;
        }

        public DateRange(DateTime? beginValue, DateTime? endValue)
        {
            _dateRangeType = DateRangeType.Custom;
            _beginValue = beginValue;
            _endValue = endValue;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 开始值
        /// </summary>
        public DateTime? BeginValue
        {
            get => _beginValue;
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
            get => _dateRangeType;
            set
            {
                _dateRangeType = value;
                this.Calculate(DateTime.Now);
                this.OnPropertyChanged(nameof(DateRangeType));
            }
        }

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
                    begin = today.AddDays(-(((int)today.DayOfWeek + 6) % 7)); end = begin.Value.AddDays(7).AddSeconds(-1); break;
                case DateRangeType.LastWeek:
                    begin = today.AddDays(-7); end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.CurrentMonth:
                    begin = new DateTime(today.Year, today.Month, 1); end = begin.Value.AddMonths(1).AddSeconds(-1); break;
                case DateRangeType.Month:
                case DateRangeType.LastMonth:
                    begin = today.AddMonths(-1); end = today.AddDays(1).AddSeconds(-1); break;
                case DateRangeType.CurrentYear:
                    begin = new DateTime(today.Year, 1, 1); end = begin.Value.AddYears(1).AddSeconds(-1); break;
                case DateRangeType.All:
                case DateRangeType.None:
                    break;
                default:
                    return; // 自定义等：保留已有的值
            }
            _beginValue = begin;
            _endValue = end;
        }

        protected virtual void OnPropertyChanged(string propertyName)
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public override string ToString() => $"{_beginValue:yyyy-MM-dd HH:mm:ss} ~ {_endValue:yyyy-MM-dd HH:mm:ss}";
    }
}
