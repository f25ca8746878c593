/*
 * Describes one working period on a day by start and end hour, with flags for overtime and rest, a
 * TypeOfTime and an optional description; WorkHour is the period length in hours.
 * CompareByDayAndStartHour orders periods by day and then by start hour.
 */
using CYVIVO.APS.Common.ShiftTypes;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.Common.Calendars
{
    public class DayCalendar
    {
        public DayCalendar() { }
        public DayCalendar(DateTime day, double startHour, double endHour, bool isOT, TypeOfTime tof = TypeOfTime.Today, bool isRest = false)
        {
            this.Day = day;
            this.StartHour = startHour;
            this.EndHour = endHour;
            this.IsOT = isOT;
            this.IsRest = isRest;
            this.TypeOfTime = tof;
        }

        public DayCalendar(DateTime day, double startHour, double endHour, bool isOT, TypeOfTime tof, bool isRest, string description) : this(day, startHour, endHour, isOT, tof, isRest)
        {
            this.Description = description;
        }

        public DateTime Day { get; set; }

        public double StartHour { get; set; }

        private double endHour;
        public double EndHour
        {
            get
            {
                // A stored end of 0 reads as 24, so a period ending at midnight counts the whole
                // remainder of the day: StartHour 8 with EndHour 0 gives WorkHour 16.
                if (this.endHour == 0)
                    return 24;
                else
                    return this.endHour;
            }
            set { this.endHour = value; }
        }

        public bool IsOT { get; set; }

        public bool IsRest { get; set; }

        public TypeOfTime TypeOfTime { get; set; }

        //calendar的名称
        public string Description { get; set; }

        #region 排序比较器

        public static int CompareByDayAndStartHour(DayCalendar x, DayCalendar y)
        {
            // A null on either side compares as equal rather than throwing, so null entries stay
            // where the sort leaves them.
            if (x == null || y == null)
                return 0;
            if (x.Day != y.Day)
                return x.Day.CompareTo(y.Day);
            return x.StartHour.CompareTo(y.StartHour);
        }
        #endregion

        /// <summary>
        /// 一个日历的工作时间
        /// </summary>
        public double WorkHour
        {
            get { return this.EndHour - this.StartHour; }
        }
    }
}
