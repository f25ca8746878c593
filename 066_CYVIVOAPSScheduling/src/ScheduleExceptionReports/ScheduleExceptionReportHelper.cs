/*
 * Builds a schedule exception report: it loads plan-task rows for a criteria, groups them by plan
 * task, and runs a series of checks on each group. The checks cover material readiness, critical
 * events, delivery dates, progress, mould or sub-resource bar clashes and the timing against the
 * previous and next process. GetScheduleExceptionReports is the only entry point. It fills the
 * instance fields in order (rows, lookup dictionaries, front/behind dates, calendar pool), and
 * every check reads them. Each failed check calls AddNewException, which appends one row to
 * Results, and Results is then filtered and sorted. Every call overwrites these fields, so results
 * from an earlier call are not kept.
 */
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Scheduling.ScheduleExceptionReports.Enums;
using CYVIVO.APS.Scheduling.ScheduleExceptionReports.ViewModels;
using CYVIVO.APS.SubResources;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Scheduling.ScheduleExceptionReports
{
    public class ScheduleExceptionReportHelper
    {
        private ScheduleExceptionReportCriteria Criteria { get; set; }

        /// <summary>
        /// Rows from the controller query; several rows can share one PlanTaskId and are checked
        /// together as one group.
        /// </summary>
        private List<PlanTaskRelativeInfo> Infos { get; set; }

        private EntityList<ScheduleExceptionReport> Results { get; set; }

        /// <summary>
        /// Keyed by plan task id: the task itself, its sub-resource bar ids (Item2) and its
        /// sub-resource ids (Item3), loaded for the time window of Infos.
        /// </summary>
        private Dictionary<string, Tuple<PlanTask, List<double>, List<double>>> PlanTaskSubResBarIdsDic { get; set; }

        /// <summary>
        /// Keyed by mould bar id: Item1 is passed on as the sub-resource id in mould conflicts, and
        /// Item2 holds the tasks using that bar.
        /// </summary>
        private Dictionary<double, Tuple<double, List<PlanTask>>> MouldBarIdPlanTasksDic { get; set; }

        private Dictionary<double, string> SubResourceIdNameDic { get; set; }

        private Dictionary<double, string> SubResourceBarIdNameDic { get; set; }

        /// <summary>
        /// Kept as a set so the critical-event check in AddNewException is a fast Contains lookup.
        /// </summary>
        private HashSet<double> ProTechOrderIdsWithEventSchedule { get; set; }

        /// <summary>
        /// Built per call over the rows' time span and used by CalDelayDays to count working hours.
        /// </summary>
        private CalendarPool CalendarPool { get; set; }

        public virtual EntityList GetScheduleExceptionReports(ScheduleExceptionReportCriteria criteria)
        {
            Criteria = criteria;

            Results = new EntityList<ScheduleExceptionReport>();

            Infos = AppRuntime.Service.Resolve<ScheduleExceptionReportController>().QueryInfos(Criteria);

            // With no rows, no dictionary or calendar is loaded and an empty list is returned.
            if (!Infos.Any())
            {
                return new EntityList<ScheduleExceptionReport>();
            }

            // Both steps must run before the checks: the checks read the dictionaries and the
            // front/behind fields these steps write into Infos.
            LoadDic();

            // 赋值排产上下工序相关信息
            SetFrontBehindProcessInfo();

            var minTime = Infos.Min(p => p.PlanBeginTime);

            var maxTime = Infos.Max(p => p.PlanEndTime);

            // The pool spans the earliest planned begin to the latest planned end of all rows and
            // loads calendars only for the resources in use.
            CalendarPool = new CalendarPool(minTime, maxTime);

            CalendarPool.SimpleLoad(Infos.Select(p => p.WipResourceId).Distinct().ToList());

            var planTaskInfos = Infos.GroupBy(p => p.PlanTaskId);

            foreach (var group in planTaskInfos)
            {
                if (!group.Any())
                {
                    continue;
                }

                // Per-task values such as begin, end, plan number and resource are taken from the
                // group's first row.
                var first = group.First();

                // 验证物料齐套
                ValidRawMaterial(group);

                // 验证关键事件
                ValidCruxEvent(group);

                // 验证超前延后交
                ValidDeliveryAheadOrDelay(group);

                // 验证超前延后
                ValidProcessAheadOrDelay(group);

                // 验证冲突
                if (first.AlgorithmMarking == AlgorithmMarking.MouldId && first.MouldBarId > 0)
                {
                    // Mould-marked tasks are checked against shared mould bars; item-marked tasks
                    // are checked only when the sub-resource dictionary has an entry for them, so
                    // each group gets at most one conflict check.
                    ValidMouldBarConflict(group);
                }
                else if (first.AlgorithmMarking == AlgorithmMarking.ItemId && PlanTaskSubResBarIdsDic.ContainsKey(first.PlanTaskId))
                {
                    ValidSubResourceBarConflict(group);
                }

                //验证前后道工序工艺路线组关系
                ValidProduceRelationEx(group);
            }

            // 按条件过滤
            if (criteria.ExceptionType.HasValue)
            {
                // Filtering happens after every check has run, so the checks themselves never look
                // at ExceptionType.
                Results = Results.Where(p => p.ExceptionType == criteria.ExceptionType.Value).AsEntityList();
            }

            Results = Results.OrderBy(p => p.ExceptionType).AsEntityList();

            return Results;
        }

        /// <summary>
        /// Loads the dic.
        /// </summary>
        private void LoadDic()
        {
            // The same time window as the calendar pool, so the conflict dictionaries cover the
            // period of the queried tasks.
            var minTime = Infos.Select(p => p.PlanBeginTime).Min();

            var maxTime = Infos.Select(p => p.PlanEndTime).Max();

            PlanTaskSubResBarIdsDic = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskSubResBarIdsDic(minTime, maxTime);

            MouldBarIdPlanTasksDic = AppRuntime.Service.Resolve<PlanTaskController>().GetMouldBarIdPlanTasksDic(minTime, maxTime);

            SubResourceIdNameDic = AppRuntime.Service.Resolve<SubResourceController>().GetSubResourceIdNameDic();

            SubResourceBarIdNameDic = AppRuntime.Service.Resolve<SubResourceController>().GetSubResourceBarIdNameDic();

            ProTechOrderIdsWithEventSchedule = new HashSet<double>();

            var proTechOrderIds = AppRuntime.Service.Resolve<CriticalEventController>().GetPTOrderIdsWithEventSchedule();

            proTechOrderIds.ForEach(id => ProTechOrderIdsWithEventSchedule.Add(id));
        }

        /// <summary>
        /// Sets the front behind process information.
        /// </summary>
        private void SetFrontBehindProcessInfo()
        {
            // Front data is keyed by the row's own ProcessTechOrderId, and behind data by
            // NextSchedulingOrderId.
            var frontProcessDic = new Dictionary<double, Tuple<DateTime, DateTime, string, ProductRelation>>();

            var behindProcessDic = new Dictionary<double, Tuple<DateTime, DateTime, string>>();

            var ptOrderIds = Infos.Select(p => p.ProcessTechOrderId).Distinct().ToList();

            // 获取前后工序日期
            if (ptOrderIds.Count > 0)
            {
                // 获取排产上工序排产数据
                frontProcessDic = AppRuntime.Service.Resolve<PlanTaskController>().GetNextPTOrderIdAndPlanBeginEndTimePlanNoDic(ptOrderIds);
            }

            // Rows without a next order (id 0 or less) get no behind dates.
            var behindPtOrderIds = Infos.Where(p => p.NextSchedulingOrderId > 0).Select(p => p.NextSchedulingOrderId).Distinct().ToList();

            if (behindPtOrderIds.Count > 0)
            {
                // 获取排产下工序排产数据
                behindProcessDic = AppRuntime.Service.Resolve<PlanTaskController>().GetPTOrderIdAndPlanBeginEndTimePlanNoDic(behindPtOrderIds);
            }

            if (frontProcessDic.Count == 0 && behindProcessDic.Count == 0)
            {
                // When neither lookup returns data, the front/behind fields of Infos keep whatever
                // values the query gave them.
                return;
            }

            foreach (var info in Infos)
            {
                if (frontProcessDic.TryGetValue(info.ProcessTechOrderId, out Tuple<DateTime, DateTime, string, ProductRelation> frontValue))
                {
                    info.FrontProcessBeginDate = frontValue.Item1;
                    info.FrontProcessEndDate = frontValue.Item2;
                    info.FrontPlanNo = frontValue.Item3;
                    info.FrontProductRelation = frontValue.Item4;
                }

                // Rows with no match in a dictionary keep their existing front or behind values.
                if (info.NextSchedulingOrderId > 0 && behindProcessDic.TryGetValue(info.NextSchedulingOrderId, out Tuple<DateTime, DateTime, string> behindValue))
                {
                    info.BehindProcessBeginDate = behindValue.Item1;
                    info.BehindProcessEndDate = behindValue.Item2;
                    info.BehindPlanNo = behindValue.Item3;
                }
            }
        }

        /// <summary>
        /// Returns an empty string for an empty list and the single item unchanged for one item.
        /// Lists of two or more are passed to the Concat extension with ';'. ValidProduceRelationEx
        /// later splits plan numbers on that same character.
        /// </summary>
        private string ConcatStringList(List<string> strs)
        {
            if (strs.Count <= 0)
            {
                return string.Empty;
            }

            if (strs.Count == 1)
            {
                return strs.First();
            }

            return strs.Concat(";");
        }

        /// <summary>
        /// Adds the new exception.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="conflictPlanNo">The conflict plan no.</param>
        private void AddNewException(ReportExceptionType exceptionType, IEnumerable<PlanTaskRelativeInfo> group, string conflictPlanNo = "", List<double> subBarIds = null, List<double> subIds = null)
        {
            // 验证关键事件  
            if (exceptionType == ReportExceptionType.CriticalEventNotDone)
            {
                // A critical-event exception is dropped unless at least one row's process order
                // has an event schedule.
                if (!group.Any(p => ProTechOrderIdsWithEventSchedule.Contains(p.ProcessTechOrderId)))
                {
                    return;
                }
            }

            var newEx = new ScheduleExceptionReport();

            newEx.ExceptionType = exceptionType;

            newEx.PlanNo = group.First().PlanNo;

            newEx.ConflictPlanNo = conflictPlanNo;

            // Text fields become the distinct non-empty values of the group joined together, so a
            // two-row group with the same sale order shows it once.
            newEx.SaleOrder = ConcatStringList(group.Where(p => p.SaleOrder.IsNotEmpty()).Select(p => p.SaleOrder).Distinct().ToList());

            newEx.ProductOrder = ConcatStringList(group.Where(p => p.ProductOrder.IsNotEmpty()).Select(p => p.ProductOrder).Distinct().ToList());

            newEx.ProcessTechOrder = ConcatStringList(group.Where(p => p.ProcessTechOrder.IsNotEmpty()).Select(p => p.ProcessTechOrder).Distinct().ToList());

            newEx.ItemCode = ConcatStringList(group.Where(p => p.ItemCode.IsNotEmpty()).Select(p => p.ItemCode).Distinct().ToList());

            newEx.ItemName = ConcatStringList(group.Where(p => p.ItemName.IsNotEmpty()).Select(p => p.ItemName).Distinct().ToList());

            newEx.ItemExtPropName = ConcatStringList(group.Where(p => p.ItemExtPropName.IsNotEmpty()).Select(p => p.ItemExtPropName).Distinct().ToList());

            newEx.PlanQty = group.Sum(p => p.PlanQty);

            newEx.Sam = ConcatStringList(group.Select(p => p.Sam.ToString()).Distinct().ToList());

            newEx.WipResourceCode = group.First().WipResourceCode;

            newEx.WipResourceName = group.First().WipResourceName;

            // Dates are reduced to the day before de-duplication, so two times on one day give a
            // single entry.
            newEx.RequireDelivery = ConcatStringList(group.Select(p => p.RequireDelivery.ToString("yyyy-MM-dd")).Distinct().ToList());

            newEx.PromiseDelivery = ConcatStringList(group.Select(p => p.PromiseDelivery.ToString("yyyy-MM-dd")).Distinct().ToList());

            newEx.PlanBeginTime = group.First().PlanBeginTime;

            newEx.PlanEndTime = group.First().PlanEndTime;

            // Front and behind ranges take the earliest begin and latest end across the group;
            // LINQ Min/Max on nullable dates skip nulls.
            newEx.FrontProcessBeginTime = group.Min(p => p.FrontProcessBeginDate);

            newEx.FrontProcessEndTime = group.Max(p => p.FrontProcessEndDate);

            newEx.BehindProcessBeginTime = group.Min(p => p.BehindProcessBeginDate);

            newEx.BehindProcessEndTime = group.Max(p => p.BehindProcessEndDate); ;

            // Days from the plan's end date to the latest promised delivery, rounded up. Example:
            // plan end on 10 Mar at 15:00 and promise on 7 Mar at 12:00 gives 2.5, which becomes
            // 3; a negative 2.5 becomes -2.
            newEx.PlanDelayDay = Math.Ceiling((newEx.PlanEndTime.Date - (group.Max(p => p.PromiseDelivery))).TotalDays);

            CalDelayDays(newEx, group);

            newEx.RawMaterialDate = group.Max(p => p.RawMaterialDate);

            newEx.CruxCompleteDate = group.Max(p => p.CruxCompleteDate);

            // Bar and sub-resource names are filled only for conflict rows whose id lists are both
            // non-empty; ids missing from the name dictionaries are skipped.
            if (exceptionType == ReportExceptionType.SubResourceConflict && subBarIds.Any() && subIds.Any())
            {
                newEx.SubResourceBarName = ConcatStringList(subBarIds.Where(p => SubResourceBarIdNameDic.ContainsKey(p)).Select(p => SubResourceBarIdNameDic[p]).ToList());

                newEx.SubResourceName = ConcatStringList(subIds.Where(p => SubResourceIdNameDic.ContainsKey(p)).Select(p => SubResourceIdNameDic[p]).ToList());
            }

            Results.Add(newEx);
        }

        private void CalDelayDays(ScheduleExceptionReport newEx, IEnumerable<PlanTaskRelativeInfo> group)
        {
            // Both hour counts use the first row's resource calendar from the planned begin, one
            // up to now and one up to the planned end.
            var doHours = CalendarPool.CalculateWorkHours(group.First().WipResourceId, newEx.PlanBeginTime, DateTime.Now, true);

            var totalHours = CalendarPool.CalculateWorkHours(group.First().WipResourceId, newEx.PlanBeginTime, newEx.PlanEndTime, true);

            // Expected output by now, assuming even output across working hours. Example: quantity
            // 100 over 10 working hours with 4 worked gives 40. The value is capped at the planned
            // quantity.
            var doQty = ((double)newEx.PlanQty / totalHours) * doHours;

            if (doQty > (double)newEx.PlanQty)
            {
                doQty = (double)newEx.PlanQty;
            }

            // The stored value is a quantity gap, the done quantity minus the expected quantity,
            // with a negative expectation treated as 0. With 35 done against 40 expected it is -5.
            newEx.ProgressDelayDay = Math.Ceiling((double)(group.Sum(p => p.DoneQty)) - (doQty > 0 ? doQty : 0));
        }

        /// <summary>
        /// Validates the raw material.
        /// </summary>
        /// <param name="group">The group.</param>
        private void ValidRawMaterial(IEnumerable<PlanTaskRelativeInfo> group)
        {
            // The latest material-ready date in the group, ignoring nulls; if all are null the
            // check adds nothing.
            var rawMaterialDate = group.Max(p => p.RawMaterialDate);

            if (rawMaterialDate.HasValue && rawMaterialDate.Value > group.First().PlanBeginTime)
            {
                AddNewException(ReportExceptionType.ItemNotKitting, group);
            }
        }

        /// <summary>
        /// Validates the crux event.
        /// </summary>
        /// <param name="group">The group.</param>
        private void ValidCruxEvent(IEnumerable<PlanTaskRelativeInfo> group)
        {
            var crowDate = group.Max(p => p.CruxCompleteDate);

            // Flags two cases. The planned begin has passed and no completion date exists, or the
            // completion date falls after the planned begin.
            if ((DateTime.Now >= group.First().PlanBeginTime && !crowDate.HasValue) || (crowDate.HasValue && crowDate.Value > group.First().PlanBeginTime))
            {
                AddNewException(ReportExceptionType.CriticalEventNotDone, group);
            }
        }

        private void ValidDeliveryAheadOrDelay(IEnumerable<PlanTaskRelativeInfo> group)
        {
            // TimeSpan.Days truncates toward zero, so a gap under one full day counts as on time.
            // Example: end date 10 Mar against a promise of 9 Mar at 12:00 is 0.5 days, giving 0
            // and no exception.
            var d = (group.Max(p => p.PlanEndTime).Date - (group.Max(p => p.PromiseDelivery))).Days;

            if (d < 0)
            {
                AddNewException(ReportExceptionType.DeliveryAhead, group);
            }
            else if (d > 0)
            {
                AddNewException(ReportExceptionType.DeliveryDelay, group);
            }
        }

        private void ValidProcessAheadOrDelay(IEnumerable<PlanTaskRelativeInfo> group)
        {
            var info = group.First();

            //单位时间生产量
            var totalHours = (info.PlanEndTime - info.PlanBeginTime).TotalSeconds;

            // Despite the names, the rate is quantity per second of wall-clock time from the first
            // row's begin to its end, not working hours.
            var planQty = (double)group.Sum(p => p.PlanQty);
            var perHours = planQty / totalHours;

            var d = (DateTime.Now - info.PlanBeginTime).TotalSeconds;

            // Expected quantity by now. Example: 08:00 to 18:00 (36000 s) for 100 pieces, checked
            // at 12:00 (14400 s), gives 40.
            var x = perHours * d;

            // The cap uses the group's total quantity, the same total the rate is based on.
            if (x > planQty)
            {
                x = planQty;
            }

            // Before the planned begin x is negative and counts as 0, so a task that has not
            // started with nothing done gives 0 and adds no exception. In the example above, 50
            // done gives 10 and ProgressAhead.
            var daY = (double)(group.Sum(p => p.DoneQty)) - (x > 0 ? x : 0);

            if (daY > 0)
            {
                AddNewException(ReportExceptionType.ProgressAhead, group);
            }
            else if (daY < 0)
            {
                AddNewException(ReportExceptionType.ProgressDelay, group);
            }
        }

        /// <summary>
        /// Validates the mould bar conflict.
        /// </summary>
        /// <param name="group">The group.</param>
        private void ValidMouldBarConflict(IEnumerable<PlanTaskRelativeInfo> group)
        {
            var first = group.First();

            if (MouldBarIdPlanTasksDic.TryGetValue(first.MouldBarId, out Tuple<double, List<PlanTask>> tuple))
            {
                var mobidPlanTaskInfos = tuple.Item2;

                // Two tasks overlap when each starts before the other ends; the comparisons are
                // strict, so a task ending exactly when this one begins is not a conflict. The
                // task itself is excluded by id.
                var conflctPlanNos = mobidPlanTaskInfos.Where(p => p.Id != first.PlanTaskId && p.EndTime > first.PlanBeginTime && p.StartTime < first.PlanEndTime).Select(p => p.PlanNo).Distinct();

                if (conflctPlanNos.Any())
                {
                    // All clashing plan numbers go into one exception, and the mould bar id and
                    // its paired id become the bar and sub-resource lists.
                    AddNewException(ReportExceptionType.SubResourceConflict, group, ConcatStringList(conflctPlanNos.ToList()), new List<double> { first.MouldBarId }, new List<double> { tuple.Item1 });
                }
            }
        }

        /// <summary>
        /// Validates the sub resource bar conflict.
        /// </summary>
        /// <param name="group">The group.</param>
        private void ValidSubResourceBarConflict(IEnumerable<PlanTaskRelativeInfo> group)
        {
            var first = group.First();

            var barIds = PlanTaskSubResBarIdsDic[first.PlanTaskId].Item2;

            var subIds = PlanTaskSubResBarIdsDic[first.PlanTaskId].Item3;

            // Every task in the dictionary is scanned, including this one, which the id test
            // skips; one exception is added for each overlapping task sharing a bar.
            var allData = PlanTaskSubResBarIdsDic.Values;

            foreach (var tuple in allData)
            {
                var other = tuple.Item1;

                var otherBarIds = tuple.Item2.Intersect(barIds).Distinct().ToList();

                // Shared sub-resource ids can be empty even when bars are shared; AddNewException
                // then leaves both name fields unset.
                var otherSubIds = tuple.Item3.Intersect(subIds).Distinct().ToList();

                if (otherBarIds.Any() && other.Id != first.PlanTaskId && other.EndTime > first.PlanBeginTime && other.StartTime < first.PlanEndTime)
                {
                    AddNewException(ReportExceptionType.SubResourceConflict, group, other.PlanNo, otherBarIds, otherSubIds);
                }
            }
        }

        private void ValidProduceRelationEx(IEnumerable<PlanTaskRelativeInfo> group)
        {
            var first = group.First();

            var conflictPlanNos = new List<string>();

            if (first.ProductRelation.HasValue)
            {
                // ProductRelation describes the link to the next process and FrontProductRelation
                // the link to the previous one. Behind dates use the earliest values across the
                // group.
                var behindBeginTime = group.Min(p => p.BehindProcessBeginDate);

                var behindEndTime = group.Min(p => p.BehindProcessEndDate);

                // Serial: this task must end before the next process begins.
                var condition1 = first.ProductRelation.Value == ProductRelation.Serial && behindBeginTime.HasValue && first.PlanEndTime > behindBeginTime.Value;

                // Because && binds tighter than ||, the Parallel case fails when this task begins
                // after the next one begins or ends after the next one ends.
                var condition2 = first.ProductRelation.Value == ProductRelation.Parallel && ((behindBeginTime.HasValue && first.PlanBeginTime > behindBeginTime.Value) || behindEndTime.HasValue && first.PlanEndTime > behindEndTime.Value);

                if (condition1 || condition2)
                {
                    // Each row's behind plan numbers are split on ';' and collected, since the
                    // field may hold several joined numbers.
                    var planNos = group.Select(p => p.BehindPlanNo.Split(';').ToList()).ToList();

                    planNos.ForEach(e => conflictPlanNos.AddRange(e));
                }
            }

            if (first.FrontProductRelation.HasValue)
            {
                // Front dates use the latest values across the group.
                var frontEndTime = group.Max(p => p.FrontProcessEndDate);

                var frontBeginTime = group.Max(p => p.FrontProcessBeginDate);

                // Serial: this task must not begin before the previous process ends; Parallel: it
                // must not begin before the previous one begins or end before it ends.
                var condition1 = first.FrontProductRelation.Value == ProductRelation.Serial && frontEndTime.HasValue && first.PlanBeginTime < frontEndTime.Value;

                var condition2 = first.FrontProductRelation.Value == ProductRelation.Parallel && ((frontBeginTime.HasValue && first.PlanBeginTime < frontBeginTime.Value) || frontEndTime.HasValue && first.PlanEndTime < frontEndTime.Value);

                if (condition1 || condition2)
                {
                    var planNos = group.Select(p => p.FrontPlanNo.Split(';').ToList()).ToList();

                    planNos.ForEach(e => conflictPlanNos.AddRange(e));
                }
            }

            // Duplicates are removed so a plan number found through both the front and behind
            // checks is listed once in the single exception.
            conflictPlanNos = conflictPlanNos.Distinct().ToList();

            if (conflictPlanNos.IsNotEmpty())
                AddNewException(ReportExceptionType.ProductRelationException, group, ConcatStringList(conflictPlanNos));
        }
    }
}
