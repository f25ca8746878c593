/*
 * Builds the sub-resource demand report as a DataTable with one group of rows per sub-resource and
 * one column per day of the requested plan-date range. GetSubResourceDemandTable first lays out
 * the columns through AddColumns. It then loads the plan tasks for the criteria, plus a second
 * task list spanning their earliest start to latest end, which is used for conflict checks. For
 * each sub-resource it writes a demand row, a satisfied row and a difference row, and
 * GetAlertAmount decides per day how many tasks are not satisfied. The later rows read per-day
 * values stored while the earlier rows of the same group were filled, so the three rows must be
 * built in order.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common;
using CYVIVO.Resources;
using CYVIVO.APS.Scheduling.PlanTasks.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;

namespace CYVIVO.APS.Scheduling.SubResourceDemandReports
{
    /// <summary>
    /// 副资源需求表报表访问控制器
    /// </summary>
    public class SubResourceDemandReportController : DomainController
    {
        /// <summary>
        /// Both PlanDate.BeginValue and PlanDate.EndValue must have values, because the column
        /// layout and the day loop read .Value on them.
        /// </summary>
        public virtual DataTable GetSubResourceDemandTable(SubResourceDemandReportCriteria criteriaParam)
        {
            DataTable dt = new DataTable();
            var c = criteriaParam;
            AddColumns(dt, c);
            var planTasks = AppRuntime.Service.Resolve<PlanTasks.PlanTaskController>().GetPlanTasksForSubResDemandReport(c);
            // With no plan tasks the table keeps its columns but has no rows; returning here also
            // keeps Min and Max away from an empty sequence, where they would throw.
            if (!planTasks.Select(p => p.PlanTaskId).Any())
            {
                return dt;
            }
            // The conflict candidates cover the whole span from the earliest planned start to the
            // latest planned end among the report's tasks, so every day of the report can be
            // checked against them.
            var isConflicts = AppRuntime.Service.Resolve<PlanTasks.PlanTaskController>().GetPlanTasksForSubResDemandReportToJudgeExce(planTasks.Min(p => p.PlanStartTime), planTasks.Max(p => p.PlanEndTime));
            var planTaskGroups = planTasks.GroupBy(p => p.SubResourceId);
            var rowStatusList = new List<string> { "需求数", "满足数", "差异数" };
            foreach (var todayGroup in planTaskGroups)
            {
                // rIndex picks the row kind: 0 demand, 1 satisfied, 2 difference, matching
                // rowStatusList. The two dictionaries are recreated for each sub-resource, so they
                // hold per-day counts for this group only.
                int rIndex = -1;
                Dictionary<DateTime, int> dicToday = new Dictionary<DateTime, int>();
                Dictionary<DateTime, int> dicIsResources = new Dictionary<DateTime, int>();
                while (++rIndex < 3)
                {
                    DataRow dr = dt.NewRow();
                    int dcIndex = 0;
                    if (rIndex == 0)
                    {
                        // Only the demand row carries the sub-resource code, name, type and
                        // algorithm label, and these fill the first four columns by position.
                        dr[dcIndex++] = todayGroup.FirstOrDefault()?.SubResourceCode;
                        dr[dcIndex++] = todayGroup.FirstOrDefault()?.SubResourceName;
                        dr[dcIndex++] = todayGroup.FirstOrDefault()?.SubResourceTypeName;
                        dr[dcIndex++] = todayGroup.FirstOrDefault()?.AlgorithmMarking.ToLabel();
                    }
                    else
                    {
                        // Later rows leave the four identity cells empty and start at the
                        // quantity-type column.
                        dcIndex += 4;
                    }
                    dr[dcIndex++] = rowStatusList[rIndex];
                    // The loop has no braces and covers the whole if/else chain below. It walks
                    // the same inclusive day range as AddColumns, so each value lands in its own
                    // date column.
                    for (var dayTime = c.PlanDate.BeginValue.Value.Date; dayTime <= c.PlanDate.EndValue.Value.Date; dayTime = dayTime.AddDays(1))
                        if (rIndex == 0)
                        {
                            // A task counts on a day when it starts before the next midnight and
                            // ends at or after this midnight. For example, a task from 22:00 to
                            // 02:00 the next day counts on both days, and a task ending exactly at
                            // midnight also counts on the following day. Distinct IDs stop a task
                            // with several rows in this group from counting twice.
                            var count = todayGroup.Where(p => p.PlanStartTime < dayTime.Date.AddDays(1) && p.PlanEndTime >= dayTime.Date).Select(p => p.PlanTaskId).Distinct().Count();
                            dr[dcIndex++] = count;
                            dicToday.Add(dayTime.Date, count);
                        }
                        else if (rIndex == 1)
                        {
                            var todayGroupList = todayGroup.Where(p => p.PlanStartTime < dayTime.Date.AddDays(1) && p.PlanEndTime >= dayTime.Date).ToList();
                            var todatIsConflictsList = isConflicts.Where(p => p.PlanStartTime < dayTime.Date.AddDays(1) && p.PlanEndTime >= dayTime.Date).ToList();
                            var alertAmount = GetAlertAmount(todayGroupList, todatIsConflictsList);
                            // Satisfied is demand minus the tasks that GetAlertAmount flags for
                            // this day. dicToday must already hold the day from row 0, or the
                            // lookup throws.
                            dr[dcIndex++] = dicToday[dayTime.Date] - alertAmount;
                            dicIsResources.Add(dayTime.Date, dicToday[dayTime.Date] - alertAmount);
                        }
                        else if (rIndex == 2)
                        {
                            if (dicToday.ContainsKey(dayTime.Date) && dicIsResources.ContainsKey(dayTime.Date))
                            {
                                // The difference is demand minus satisfied, which equals that
                                // day's flagged count.
                                dr[dcIndex++] = dicToday[dayTime.Date] - dicIsResources[dayTime.Date];
                            }
                            else
                                dr[dcIndex++] = null;
                        }

                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
        /// <summary>
        /// 根据查询条件添加列
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="criteria"></param>
        private void AddColumns(DataTable dt, SubResourceDemandReportCriteria criteria)
        {
            // Header texts come from ColList in order, passed through L10N. The report writes its
            // leading cells by position, so this list sets how many leading columns exist.
            criteria.ColList.ForEach(p =>
            {
                dt.Columns.Add(p.L10N());
            });
            for (var dayTime = criteria.PlanDate.BeginValue.Value.Date; dayTime <= criteria.PlanDate.EndValue.Value.Date; dayTime = dayTime.AddDays(1))
            {
                // Each day gets a decimal column named year-month-day, from the begin date to the
                // end date inclusive.
                dt.Columns.Add(dayTime.ToString("yyyy-MM-dd"), typeof(decimal));
            }
        }
        /// <summary>
        /// Counts the distinct plan tasks in one day's list that are not satisfied, judging each
        /// task by its first row. A task is flagged when its sub-resource state is Pending, or when
        /// it is marked NoStrategy and has no strategy id above zero. It is also flagged when a
        /// different task in the conflict list uses one of this task's SubResourceBarId values with
        /// an overlapping time window.
        /// </summary>
        private int GetAlertAmount(List<PlanTaskAndSubResourceInfo> todayGroup, List<PlanTaskAndSubResourceInfo> todayIsConflicts)
        {
            int result = 0;
            var groups = todayGroup.GroupBy(p => p.PlanTaskId);
            foreach (var group in groups)
            {
                var firstPlanTask = group.First();
                if (firstPlanTask.SubResourceState == Domain.State.Pending
                    || (firstPlanTask.AlgorithmMarking == Resources.ProcessTechTypes.AlgorithmMarking.NoStrategy && firstPlanTask.SubResStrategysId <= 0)
                    || todayIsConflicts.Any(p => p.PlanTaskId != firstPlanTask.PlanTaskId
                    && group.Select(g => g.SubResourceBarId).Contains(p.SubResourceBarId)
                    && p.PlanStartTime < firstPlanTask.PlanEndTime
                    && p.PlanEndTime > firstPlanTask.PlanStartTime))
                {
                    // Each task adds at most one, however many conditions hold.
                    result += 1;
                }
            }
            return result;
        }
    }
}
