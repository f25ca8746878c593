/*
 * Windows Forms demo that shows a one-week Gantt chart for two presses without a server. Main
 * first registers stub controllers that return empty resource schemes, calendar schemes, holidays,
 * shift intervals and special times; CalendarPool.Load asks these controllers, so registration
 * must come before Load. It then computes the current week from Monday to Sunday, builds the form
 * and GanttControl, sets the time axis, creates calendar rows for both presses in one workshop
 * group, and adds six tasks through AddTask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.ShiftTypes;
using CYVIVO.APS.Common.SpecialTimes;
using CYVIVO.Resources.CalendarSchemes;
using CYVIVO.Resources.Holidays;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Gantt.Example
{
    /// <summary>
    /// 甘特图示例：两台注塑机一周内的几个生产任务。
    /// 日历池向资源、日历方案、节假日、班次与特殊时间控制器取日历；示例不连服务器，这几个控制器给出空的日历（无节假日、无特殊时间）。
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Runs before any Gantt type is built.
            GanttParameter.Init();
            AppRuntime.Service.Register<WipResourceController>(new NoResourceSchemes());
            AppRuntime.Service.Register<CalendarSchemeController>(new NoCalendarSchemes());
            AppRuntime.Service.Register<HolidayController>(new NoHolidays());
            AppRuntime.Service.Register<ShiftTypeExController>(new NoShiftTimes());
            AppRuntime.Service.Register<SpecialTimeController>(new NoSpecialTimes());

            // (DayOfWeek + 6) % 7 is the number of days since Monday: Sunday 0 gives 6 and
            // Wednesday 3 gives 2, so either lands on the Monday of the same week.
            var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            var sunday = monday.AddDays(6);
            // The range ends at midnight after Sunday, so all of Sunday falls inside it.
            var calendar = new CalendarPool(monday, sunday.AddDays(1));
            calendar.Load();

            var press1 = new Facility { ID = 1, Code = "ZS-01", FacilityName = "Press 1" };
            var press2 = new Facility { ID = 2, Code = "ZS-02", FacilityName = "Press 2" };

            var gantt = new GanttControl { Dock = DockStyle.Fill };
            var form = new Form { Text = "CYVIVO Gantt", ClientSize = new Size(1180, 330) };
            form.Controls.Add(gantt);

            var settings = new GanttSetting { ZoomTimes = 6, GanttRowHeight = 60, GanttTaskPlanHeight = 40 };
            gantt.SetTimeData(monday, sunday, DateTime.Today, monday.AddDays(-1), sunday);
            // Grouping by the constant "Workshop 1" puts both presses in one group; the empty
            // dictionary supplies no process tech type names.
            gantt.CreateCalendar(calendar, settings, new[] { press1, press2 }.GroupBy(f => "Workshop 1"), new Dictionary<double, ProcessTechType>());

            // 任务：编号、资源、开始（距周一的小时）、时长（小时）；前后各一小时为转产/收尾
            AddTask(gantt, "WO-1001", press1, monday, 8, 30);
            // On press 1 the tasks run 8–38, 44–70 and 96–136 hours after Monday 00:00, so they do
            // not overlap; e.g. 8 + 30 ends Tuesday 14:00.
            AddTask(gantt, "WO-1002", press1, monday, 44, 26);
            AddTask(gantt, "WO-1003", press1, monday, 96, 40);
            // Press 2 runs 16–64, 72–92 and 110–146 hours; 146 hours is Sunday 02:00, still inside
            // the week.
            AddTask(gantt, "WO-2001", press2, monday, 16, 48);
            AddTask(gantt, "WO-2002", press2, monday, 72, 20);
            AddTask(gantt, "WO-2003", press2, monday, 110, 36);

            // Refresh runs once the form is shown, when the control has its final size.
            form.Shown += (s, e) => gantt.Refresh();
            Application.Run(form);
        }

        /// <summary>
        /// Places one task on a facility; startHour counts from Monday 00:00.
        /// </summary>
        private static void AddTask(GanttControl gantt, string code, Facility facility, DateTime monday, int startHour, int hours)
        {
            var task = ProductionTask.CreateProductionTask(null);
            task.ID = code;
            // Marked as a combination whose combined order code is the task code.
            task.IsCombination = true;
            task.CombinedOrderCode = code;
            task.StartTime = monday.AddHours(startHour);
            task.EndTime = task.StartTime.AddHours(hours);
            // The resource time is one hour shorter at each end: WO-1001 spans Monday 08:00 to
            // Tuesday 14:00, with resource time Monday 09:00 to Tuesday 13:00.
            task.SetResourceTime(facility.ID, task.StartTime.AddHours(1), task.EndTime.AddHours(-1));
            gantt.SetTaskToFacility(task, facility, task.StartTime, task.EndTime);
        }

        /// <summary>
        /// Each stub below overrides only the methods the calendar pool is loaded through,
        /// returning empty lists, or null for the default calendar scheme.
        /// </summary>
        private class NoResourceSchemes : WipResourceController
        {
            public override List<ResourceSchemeInfo> GetResourceSchemeInfos(List<double> resIds = null) => new List<ResourceSchemeInfo>();
        }

        private class NoCalendarSchemes : CalendarSchemeController
        {
            public override Domain.EntityList<CalendarScheme> GetCurrCalendarScheme(List<double> ids) => new Domain.EntityList<CalendarScheme>();

            public override CalendarScheme GetDefaultCalendarScheme() => null;
        }

        private class NoHolidays : HolidayController
        {
            public override List<HolidayInfo> GetHolidayInfos(DateTime from, DateTime to) => new List<HolidayInfo>();
        }

        private class NoShiftTimes : ShiftTypeExController
        {
            public override Domain.EntityList<ShiftTimeInterval> GetShiftTimeInterval() => new Domain.EntityList<ShiftTimeInterval>();
        }

        private class NoSpecialTimes : SpecialTimeController
        {
            public override Domain.EntityList<SpecialTime> GetSpecialTime(DateTime from, DateTime to) => new Domain.EntityList<SpecialTime>();
        }
    }
}
