/*
 * Answers scheduling questions about one resource and edits its calendar special times inside a
 * simulation. Start-time lookups read tasks from the simulation's task pools and the calendar
 * pool. GetActualStartTime clamps to the frozen boundary, then, for resources that cannot run
 * tasks in parallel, skips past occupied task spans, and finally lets the calendar pool move the
 * time into working hours. SetSpecialTime expands a setting into dates and hands them to
 * ResourceDateTime, which resolves the target resources by scope; RemoveSpecialTime does that
 * resolution itself. Both editing paths wrap each resource-and-date change in a snapshot,
 * recording old values before the calendar pool changes and new values after.
 */
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.SpecialTimes;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 暂时留着预留的方法
    /// </summary>
    [Service(FallbackType = typeof(FacilityController))]
    public class FacilityController : DataController
    {
        /// <summary>
        /// 获取资源最后可排产时间
        /// </summary>
        /// <param name="fa"></param>
        /// <returns></returns>
        public virtual DateTime GetLastCanStartTime(Facility fa,double excludeId=-1)
        {
            // Tasks marked D (deleted) are ignored. A resource with no remaining task yields
            // DateTime.MinValue, and excludeId is never used here.
            return Sim.DicAllProdTask.Values.Where(x => x.OperateType != Common.Schedulings.DBOperateType.D && x.ResourceID == fa.ID).Select(x => x.EndTime).DefaultIfEmpty(DateTime.MinValue).Max();
        }
        /// <summary>
        /// 获取资源day开始时间
        /// </summary>
        /// <param name="fa"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public virtual DateTime GetActualWorkTime(Facility fa, DateTime start)
        {
            DateTime day = start.Date;
            // h is the time of day in hours, so a start at 10:30 gives 10.5.
            double h = (start - start.Date).TotalHours;
            while (true)
            {
                List<DayCalendar> dayks = Sim.CalPool.GetDayCalendar(fa.ID, day, false);

                // The first listed window that fits wins: a window starting at or after h returns
                // its start, and a window containing h returns h itself. With windows 8–12 and
                // 14–18 and h = 13, the first window fails both tests and the second returns
                // 14:00; with h = 10.5 the first returns 10:30.
                foreach (var item in dayks)
                {
                    if (item.StartHour >= h)
                    {
                        return day.AddHours(item.StartHour);
                    }
                    else if (item.StartHour <= h && item.EndHour > h)
                    {
                        return day.AddHours(h);
                    }
                }

                // No window on this day fits, so the search moves to the next day starting from
                // midnight.
                h = 0;
                day = day.AddDays(1);
                // The day-by-day search continues only while the year stays between 2001 and 2099;
                // beyond that, MaxValue is returned to signal that no working time was found.
                if (day.Year > 2000 && day.Year < 2100)
                    continue;
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// 获取资源可用日历的开始日期（顺延）
        /// </summary>
        public virtual DateTime GetActualStartTime(Facility fa,
            DateTime start,
            List<string> excludeIds = null,
            List<Common.Schedulings.ProductionTask> faVps = null)
        {
            #region  做并行处理 
            // Nothing may start before the frozen-area boundary, so earlier requests are moved up
            // to it.
            if (start < Sim.DateFrozenArea)
                start = Sim.DateFrozenArea;
            if (excludeIds == null)
                excludeIds = new List<string>();
            // 不允许并行
            if (!fa.IsAllowParallelism)
            {
                Common.Schedulings.ProductionTask lastTask;
                // Without a caller-supplied list, the resource's tasks are read from the pool,
                // dropping unplanned ones and any whose ID is in excludeIds; a supplied faVps is
                // used as given, without that filtering.
                if (faVps == null)
                {
                    var tasks = Sim.ProdTaskPool.GetResourceProductionTask(fa.ID);
                    faVps = tasks.Where(x => x.Status != Common.Schedulings.TaskPlanStatus.Unplanned && !excludeIds.Contains(x.ID)).ToList();
                }
                // Start is pushed to the end of each task covering it until no task covers it,
                // so back-to-back tasks move start past all of them.
                lastTask = faVps.FirstOrDefault(x => (start - x.StartTime).TotalSeconds >= 0 && x.EndTime > start);//当开始时间落在资源占用时间段

                // Example: with tasks 8–10 and 10–12 and start 9, start moves to 10, then to 12,
                // where no task covers it.
                while (lastTask != null)
                {
                    start = lastTask.EndTime;
                    lastTask = faVps.FirstOrDefault(x => (start - x.StartTime).TotalSeconds >= 0 && x.EndTime > start);
                }
            }
            #endregion

            #region  日历处理
            // The calendar pool then shifts the time into the resource's working calendar, so the
            // result can move later again after the task check; parallel-capable resources get
            // only this step and the frozen clamp.
            start = Sim.CalPool.CalculateActualStartTime(fa.ID, start);
            #endregion

            return start;
        }

        /// <summary>
        /// Builds the dates to change. With UseRange, these are the days from StartDate to EndDate
        /// inclusive whose weekday flag is set. Otherwise only SelectedDate is used, without any of
        /// the checks below.
        /// </summary>
        public virtual Dictionary<double, IEnumerable<DateTime>> SetSpecialTime(SpecialDateSetting setting, SchedulingSnapshotCollection snapshots)
        {
            List<DateTime> datas = new List<DateTime>();
            if (setting.UseRange)
            {
                if (setting.StartDate < DateTime.Today)
                    throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("开始日期[{0:yyyy-MM-dd}]不能小于今天", setting.StartDate));

                if (setting.StartDate > setting.EndDate)
                    throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("开始日期[{0:yyyy-MM-dd}]不能大于结束日期[{1:yyyy-MM-dd}]", setting.StartDate, setting.EndDate));

                var currDate = setting.StartDate;
                while (currDate <= setting.EndDate)
                {
                    // Days the calendar pool marks as holidays are skipped unless the setting
                    // allows holidays.
                    if (!setting.Holidays && Sim.CalPool.IsHoliday(currDate))
                    {
                        currDate = currDate.AddDays(1);
                        continue;
                    }
                    switch (currDate.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            if (setting.Mon)
                                datas.Add(currDate);
                            break;
                        case DayOfWeek.Tuesday:
                            if (setting.Tue)
                                datas.Add(currDate);
                            break;
                        case DayOfWeek.Wednesday:
                            if (setting.Wed)
                                datas.Add(currDate);
                            break;
                        case DayOfWeek.Thursday:
                            if (setting.Thu)
                                datas.Add(currDate);
                            break;
                        case DayOfWeek.Friday:
                            if (setting.Fri)
                                datas.Add(currDate);
                            break;
                        case DayOfWeek.Saturday:
                            // Biweekly limits Saturdays to odd days of the month: Saturday the 7th
                            // is kept and the 14th is dropped. Without Biweekly, every flagged
                            // Saturday counts.
                            if (setting.Sat && ((setting.Biweekly && currDate.Day % 2 != 0) || !setting.Biweekly))
                                datas.Add(currDate);
                            break;
                        case DayOfWeek.Sunday:
                            if (setting.Sun)
                                datas.Add(currDate);
                            break;
                    }
                    currDate = currDate.AddDays(1);
                }
                // A range that yields no date at all is rejected rather than applied as a no-op.
                if (datas.Count == 0)
                    throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("日期范围[{0:yyyy-MM-dd}]-[{1:yyyy-MM-dd}]内没计算出要设置的日期，可能的原因有：\r\n 1、没有选择设置星期几 \r\n 2、没有可用于计算的日期", setting.StartDate, setting.EndDate));
            }
            else
                datas.Add(setting.SelectedDate);

            var dic = ResourceDateTime(setting, datas, snapshots);
            return dic;
        }

        /// <summary>
        /// Applies the special time for each resolved resource on each date. Returns a map from
        /// resource ID to the dates applied, and every entry holds the same dates list.
        /// </summary>
        public virtual Dictionary<double, IEnumerable<DateTime>> ResourceDateTime(SpecialDateSetting setting, List<DateTime> dates, SchedulingSnapshotCollection snapshots)
        {
            List<double> resourceIds = new List<double>();

            // Single uses setting.ResourceId; All means active resources in the setting's
            // workshop; Stage means the parent-and-children group; any other value means every
            // active resource in any workshop.
            if (setting.ApplyScope == ResourceScope.Single)
                resourceIds.Add(setting.ResourceId);
            else if (setting.ApplyScope == ResourceScope.All)
                resourceIds.AddRange(Sim.DicAllFacility.Values.Where(p => p.IsActivity && p.WorkShopID == setting.WorkshopId).Select(p => p.ID));
            else if (setting.ApplyScope == ResourceScope.Stage)
            {
                var cur = Sim.DicAllFacility[setting.ResourceId];
                resourceIds = StageResourceIds(cur);
            }
            else
            {
                var res = Sim.DicAllFacility.Values.Where(p => p.IsActivity)
                    .Select(p => p.ID).ToList();
                resourceIds.AddRange(res);
            }

            Dictionary<double, IEnumerable<DateTime>> result = new Dictionary<double, IEnumerable<DateTime>>();

            foreach (double resourceId in resourceIds)
            {
                foreach (var date in dates)
                {
                    // A fresh snapshot is taken for each resource-and-date pair and keyed to that
                    // pair. It captures values before the pool changes and again after, so the
                    // collection holds one before-and-after record per change.
                    var oldData = snapshots.CreateSnapshot<SpecialTimeSnapshot, CalendarPool>(Sim.CalPool);
                    if (oldData is SpecialTimeSnapshot)
                    {
                        ((SpecialTimeSnapshot)oldData).SetResourceDate(resourceId, date);
                        oldData.SaveOldValues();
                    }

                    // A rest day adds one entry marking the whole date as reset for the resource;
                    // otherwise one entry is added per item in SpecialTimeList.
                    if (setting.IsRest)
                    {
                        Sim.CalPool.AddSpecialTime(resourceId, new[] {
                            new SpecialTime{
                            SpecialDate=date.Date, IsReset=true,WipResourceId=resourceId ,Description=setting.Remark}
                        });
                    }
                    else
                    {
                        // Only the time of day of each start and end is kept, as hours: 08:30
                        // becomes 8.5 and 17:45 becomes 17.75, placed on the target date.
                        var specialTimeList = setting.SpecialTimeList.Select(p => new SpecialTime
                        {
                            SpecialDate = date.Date,
                            IsOT = p.IsOT,
                            TypeOfTime = p.Type,
                            WipResourceId = resourceId,
                            IsReset = false,
                            StartHour = (p.StartTime - p.StartTime.Date).TotalHours,
                            EndHour = (p.EndTime - p.EndTime.Date).TotalHours,
                            Description = setting.Remark
                        }).ToList();
                        Sim.CalPool.AddSpecialTime(resourceId, specialTimeList);
                    }
                    oldData.SaveNewValues();
                }
                result[resourceId] = dates;
            }

            return result;
        }

        /// <summary>
        /// Resolves the group a resource belongs to. A resource with no children and no parent
        /// stands alone, and a child is replaced by its parent. The result is the parent followed
        /// by its direct children, duplicates removed: child 5 of parent 2 with children 5 and 6
        /// gives 2, 5, 6.
        /// </summary>
        private List<double> StageResourceIds(Facility cur)
        {
            if (cur.Childs.IsNullOrEmpty() && cur.ParentId <= 0)
                return new List<double> { cur.ID };
            List<double> ids = new List<double>();
            if (cur.ParentId > 0)
                cur = Sim.DicAllFacility[cur.ParentId];
            ids.Add(cur.ID);
            ids.AddRange(cur.Childs.Select(x => x.ID));
            return ids.Distinct().ToList();
        }

        /// <summary>
        /// 移除资源在日期范围内的特殊时间
        /// </summary>
        /// <param name="facility"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public virtual Dictionary<double, IEnumerable<DateTime>> RemoveSpecialTime(Facility facility, DateTime startDate, DateTime endDate,
            ResourceScope scope, SchedulingSnapshotCollection snapshots)
        {
            // Same date checks as SetSpecialTime. Stage selects the parent and its children;
            // anything other than Single, All or Stage means every active resource.
            if (startDate < DateTime.Today)
                throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("开始日期[{0:yyyy-MM-dd}]不能小于今天", startDate));

            if (startDate > endDate)
                throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("开始日期[{0:yyyy-MM-dd}]不能大于结束日期[{1:yyyy-MM-dd}]", startDate, endDate));

            // Here All takes the workshop of the passed facility rather than a setting's workshop.
            List<double> resourceIds = new List<double>();
            if (scope == ResourceScope.Single)
                resourceIds.Add(facility.ID);
            else if (scope == ResourceScope.All)
                resourceIds.AddRange(Sim.DicAllFacility.Values.Where(p => p.IsActivity && p.WorkShopID == facility.WorkShopID).Select(p => p.ID));
            else if (scope == ResourceScope.Stage)
                resourceIds = StageResourceIds(facility);
            else
            {
                resourceIds.AddRange(Sim.DicAllFacility.Values.Where(p => p.IsActivity).Select(p => p.ID));
            }

            Dictionary<double, IEnumerable<DateTime>> result = new Dictionary<double, IEnumerable<DateTime>>();

            // One date per day from startDate to endDate inclusive, keeping startDate's time of
            // day; the removal and the snapshots use only the date part.
            List<DateTime> dates = new List<DateTime>();
            var curDate = startDate;
            while (curDate <= endDate)
            {
                dates.Add(curDate);
                curDate = curDate.AddDays(1);
            }
            foreach (double resourceId in resourceIds)
            {
                foreach (var dat in dates)
                {
                    // Same before-and-after snapshot per resource and date as in ResourceDateTime,
                    // taken around the removal.
                    var oldData = snapshots.CreateSnapshot<SpecialTimeSnapshot, CalendarPool>(Sim.CalPool);
                    if (oldData is SpecialTimeSnapshot)
                    {
                        ((SpecialTimeSnapshot)oldData).SetResourceDate(resourceId, dat.Date);
                        oldData.SaveOldValues();
                    }
                    Sim.CalPool.RemoveSpecialTime(resourceId, dat.Date);

                    oldData.SaveNewValues();
                }

                // Every resource maps to the same full list of dates, whether or not it had
                // special times on them.
                result[resourceId] = dates;
            }

            return result;
        }
    }
}
