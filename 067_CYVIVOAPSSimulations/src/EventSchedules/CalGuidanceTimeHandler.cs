/*
 * Computes guidance finish dates for critical-event checkpoints. It works either on event
 * schedules tied to process tech orders or on work-order event schedules tied to plan tasks,
 * depending on which constructor was used. The constructor indexes the checkpoints, maps each
 * OnProduct and each AfterProduct checkpoint to its NextCriticalEventId, fetches the related tasks
 * through PlanTaskController, and loads a CalendarPool for the resources involved. The matching
 * public method seeds each OnProduct chain end from a task date and walks the links backwards. It
 * then seeds each AfterProduct chain head from a task end and walks forwards, shifting a base time
 * by a checkpoint's OffsetTime on a resource calendar and writing GuidanceFinishDate onto the
 * checkpoint objects held in the dictionaries.
 */
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.APS.Common.Calendars;

namespace CYVIVO.APS.Simulations.EventSchedules
{
    public class CalGuidanceTimeHandler
    {

        private Dictionary<double, EventSchedule> EventScheduleDic { get; set; }
        /// <summary>
        /// Only one of EventScheduleDic and EventWorkOrderScheduleDic is filled per instance, so
        /// the public method for the other kind finds it null and returns at once.
        /// </summary>
        private Dictionary<double, EventWorkOrderSchedule> EventWorkOrderScheduleDic { get; set; }
        private CalendarPool CalPool { get; set; }
        private DateTime StartTime { get; set; }
        private DateTime EndTime { get; set; }
        /// <summary>
        /// Keyed by ProcessTechOrderId; supplies StartTime for chain ends, EndTime for chain heads,
        /// and the StartRedsId and EndResId calendars.
        /// </summary>
        private Dictionary<double, ProTechOrderTaskViewModel> ProTechOrderTaskDic { get; set; }
        private Dictionary<string, PlanTaskDetail> PlanTaskDetailDic { get; set; }
        /// <summary>
        /// Maps a plan task Id to its ResourceId; checkpoints reach it through PlanTaskDetailDic,
        /// detail to PlanTaskId to resource.
        /// </summary>
        private Dictionary<string, double> PlanTaskResDic { get; set; }

        /// <summary>
        /// 前站所管理据点管理事件字典
        /// Key: EventScheduleId
        /// Value: EventScheduleId
        /// </summary>
        private Dictionary<double, double?> BeforeProductingDic { get; set; }
        /// <summary>
        /// 后站所管理据点管理事件字典
        /// Key: EventScheduleId
        /// Value: EventScheduleId
        /// </summary>
        private Dictionary<double, double?> AfterProductingDic { get; set; }


        /// <summary>
        /// With a null or empty list every dictionary stays null, and CalGuidanceFinishDate later
        /// returns on the null EventScheduleDic.
        /// </summary>
        public CalGuidanceTimeHandler(List<EventSchedule> eventScheduleList)
        {
            if (eventScheduleList == null || eventScheduleList.Count == 0)
                return;

            // ToDictionary throws ArgumentException if two checkpoints share an Id; the same holds
            // for the task dictionaries built below.
            EventScheduleDic = eventScheduleList.ToDictionary(p => p.Id);
            //前站
            BeforeProductingDic = eventScheduleList.Where(p => p.CriticalNodeType == CriticalNodeType.OnProduct)
                .ToDictionary(p => p.Id, p => p.NextCriticalEventId);
            //后站
            AfterProductingDic = eventScheduleList.Where(p => p.CriticalNodeType == CriticalNodeType.AfterProduct)
                .ToDictionary(p => p.Id, p => p.NextCriticalEventId);

            List<double> processTechOrderIds = eventScheduleList.Select(p => p.ProcessTechOrderId).Distinct().ToList();
            var taskList = AppRuntime.Service.Resolve<PlanTaskController>().GetProTechOrderTaskViewModel(processTechOrderIds);

            // Clearing the checkpoints makes CalGuidanceFinishDate return on Count == 0, because
            // ProTechOrderTaskDic and CalPool are never assigned on this path.
            if (taskList.Count == 0)
            {
                EventScheduleDic.Clear();
                return;
            }

            ProTechOrderTaskDic = taskList.ToDictionary(p => p.ProcessTechOrderId);

            // The pool window runs from the earliest task start minus seven days to the latest
            // task start plus seven days; for example, starts on day 10 and day 20 give days 3 to
            // 27.
            StartTime = taskList.Min(p => p.StartTime).AddDays(-7);
            EndTime = taskList.Max(p => p.StartTime).AddDays(7);

            // Both the start and end resource of each task are collected, since the backward walk
            // uses StartRedsId and the forward walk uses EndResId.
            var resIds = new List<double>();
            taskList.ForEach(p =>
            {
                resIds.Add(p.StartRedsId);
                resIds.Add(p.EndResId);
            });
            resIds = resIds.Distinct().ToList();

            this.CalPool = new CalendarPool(StartTime, EndTime);
            this.CalPool.SimpleLoad(resIds);
        }

        public CalGuidanceTimeHandler(List<EventWorkOrderSchedule> eventWorkOrderScheduleList)
        {
            if (eventWorkOrderScheduleList == null || eventWorkOrderScheduleList.Count == 0)
                return;

            EventWorkOrderScheduleDic = eventWorkOrderScheduleList.ToDictionary(p => p.Id);
            //前站
            BeforeProductingDic = eventWorkOrderScheduleList.Where(p => p.CriticalNodeType == CriticalNodeType.OnProduct)
                .ToDictionary(p => p.Id, p => p.NextCriticalEventId);
            //后站
            AfterProductingDic = eventWorkOrderScheduleList.Where(p => p.CriticalNodeType == CriticalNodeType.AfterProduct)
                .ToDictionary(p => p.Id, p => p.NextCriticalEventId);

            // Checkpoints are grouped by PlanTaskId, and both the plan tasks and their details are
            // fetched for those ids.
            List<string> planTaskIds = eventWorkOrderScheduleList.Select(p => p.PlanTaskId).Distinct().ToList();
            var planTaskList = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskList(planTaskIds);
            var planTaskDetails = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskDetailList(planTaskIds);

            // If any detail has a ReleaseStartTime, the window comes from the details; Min and Max
            // over nullable values skip nulls, so .Value is taken on a real date. Otherwise the
            // plan task StartTime values are used.
            bool existsPlannedDate = planTaskDetails.Any(x => x.ReleaseStartTime.HasValue);
            if (existsPlannedDate)
            {
                StartTime = planTaskDetails.Min(p => p.ReleaseStartTime).Value.AddDays(-7);
                EndTime = planTaskDetails.Max(p => p.ReleaseStartTime).Value.AddDays(7);
            }
            else {
                StartTime = planTaskList.Min(p => p.StartTime).AddDays(-7);
                EndTime = planTaskList.Max(p => p.StartTime).AddDays(7);
            }

            // Details are keyed by their own Id, which checkpoints reference through
            // PlanTaskDetailId.
            PlanTaskDetailDic = planTaskDetails.ToDictionary(x => x.Id);
            PlanTaskResDic = planTaskList.ToDictionary(x => x.Id, y => y.ResourceId);

            var resIds = new List<double>();
            planTaskList.ForEach(p =>
            {
                resIds.Add(p.ResourceId);
            });
            resIds = resIds.Distinct().ToList();

            this.CalPool = new CalendarPool(StartTime, EndTime);
            this.CalPool.SimpleLoad(resIds);
        }

        /// <summary>
        /// 计算指导工单完成时间
        /// </summary>
        public void CalGuidanceEventWorkOrderScheduleFinishDate()
        {
            // Chain ends are OnProduct checkpoints whose NextCriticalEventId is null or 0; each
            // takes its detail's ReleaseStartTime as its guidance date.
            if (EventWorkOrderScheduleDic == null || EventWorkOrderScheduleDic.Count == 0)
                return;

            List<double> endEventIds = new List<double>();
            //1、计算最后一个管理点的预计完成时间
            EventWorkOrderScheduleDic.Values.Where(p => p.CriticalNodeType == CriticalNodeType.OnProduct
                    && (p.NextCriticalEventId == null || p.NextCriticalEventId == 0))
                .ForEach(p =>
                {
                    if (PlanTaskDetailDic.ContainsKey(p.PlanTaskDetailId))
                    {
                        endEventIds.Add(p.Id);
                        EventWorkOrderScheduleDic[p.Id].GuidanceFinishDate = PlanTaskDetailDic[p.PlanTaskDetailId].ReleaseStartTime;
                    }
                });

            // The backward pass runs before the AfterProduct check, so OnProduct checkpoints are
            // filled even when there are no AfterProduct checkpoints.
            CalPreGuidanceWorkOrderFinishDate(endEventIds);

            if (AfterProductingDic.Count == 0)
                return;

            //2、计算正向管理点的预计完成时间
            List<double> strartEventIds = new List<double>();

            //开始节点的ID
            List<double> startIds = AfterProductingDic.Where(p => !AfterProductingDic.ContainsValue(p.Key)).Select(p => p.Key).ToList();
            // A head is an AfterProduct key that no other AfterProduct entry points to; with links
            // A→B, B→C and C→null, only A is a head.
            startIds.ForEach(eventId =>
            {
                var planEvent = EventWorkOrderScheduleDic[eventId];
                if (PlanTaskDetailDic.ContainsKey(planEvent.PlanTaskDetailId))
                {
                    var planTask = PlanTaskDetailDic[planEvent.PlanTaskDetailId];
                    strartEventIds.Add(eventId);

                    double offsetTime = Convert.ToDouble(planEvent.OffsetTime);
                    string taskId = planTask.PlanTaskId;
                    if (PlanTaskResDic.ContainsKey(taskId))
                    {
                        // A head's date is the detail's ReleaseEndTime shifted by the head's own
                        // OffsetTime on its plan task's resource calendar; a head whose task has
                        // no resource entry is still walked forward.
                        planEvent.GuidanceFinishDate = CalPool.CalculateOffsetDateTime(PlanTaskResDic[taskId], planTask.ReleaseEndTime.Value, offsetTime);
                    }
                }
            });
            CalNextGuidanceEventWorkOrderFinishDate(strartEventIds);
        }

        /// <summary>
        /// 计算事项单指导完成时间
        /// </summary>
        public void CalGuidanceFinishDate()
        {
            // Same two-pass flow as the work-order method, but task data comes from
            // ProTechOrderTaskDic by ProcessTechOrderId.
            if (EventScheduleDic == null || EventScheduleDic.Count == 0)
                return;

            List<double> endEventIds = new List<double>();
            //1、计算最后一个管理点的预计完成时间
            EventScheduleDic.Values.Where(p => p.CriticalNodeType == CriticalNodeType.OnProduct
                    && (p.NextCriticalEventId == null || p.NextCriticalEventId == 0))
                .ForEach(p =>
                {
                    // The end checkpoint's guidance date is the task StartTime itself, with no
                    // offset applied.
                    if (ProTechOrderTaskDic.ContainsKey(p.ProcessTechOrderId))
                    {
                        endEventIds.Add(p.Id);
                        EventScheduleDic[p.Id].GuidanceFinishDate = ProTechOrderTaskDic[p.ProcessTechOrderId].StartTime;
                    }
                });

            CalPreGuidanceFinishDate(endEventIds);

            if (AfterProductingDic.Count == 0)
                return;

            //2、计算正向管理点的预计完成时间
            List<double> strartEventIds = new List<double>();

            //开始节点的ID
            List<double> startIds = AfterProductingDic.Where(p => !AfterProductingDic.ContainsValue(p.Key)).Select(p => p.Key).ToList();
            // Each head gets its task EndTime shifted by its own OffsetTime on the task's EndResId
            // calendar.
            startIds.ForEach(eventId =>
            {
                var planEvent = EventScheduleDic[eventId];
                if (ProTechOrderTaskDic.ContainsKey(planEvent.ProcessTechOrderId))
                {
                    var planTask = ProTechOrderTaskDic[planEvent.ProcessTechOrderId];
                    strartEventIds.Add(eventId);

                    double offsetTime = Convert.ToDouble(planEvent.OffsetTime);
                    planEvent.GuidanceFinishDate = CalPool.CalculateOffsetDateTime(planTask.EndResId, planTask.EndTime, offsetTime);

                }
            });
            CalNextGuidanceFinishDate(strartEventIds);
        }

        /// <summary>
        /// 计算反向管理点的指导完成时间
        /// </summary>
        private void CalPreGuidanceFinishDate(List<double> eventScheduleIds)
        {
            // Each id in the list is a later checkpoint; its predecessors are the OnProduct
            // entries whose next link equals it.
            foreach (var schId in eventScheduleIds)
            {
                var preIds = BeforeProductingDic.Where(p => p.Value == schId).Select(p => p.Key).ToList();

                if (preIds.Count > 0)
                {
                    var nextSch = EventScheduleDic[schId];

                    if (!nextSch.ActualFinishDate.HasValue && !nextSch.GuidanceFinishDate.HasValue)
                        return;

                    // An actual finish date takes precedence over the guidance date as the base
                    // for the predecessors.
                    DateTime? finishTime = nextSch.ActualFinishDate.HasValue ? nextSch.ActualFinishDate.Value : nextSch.GuidanceFinishDate;
                    double resId = ProTechOrderTaskDic[nextSch.ProcessTechOrderId].StartRedsId;
                    double offsetTime = Convert.ToDouble(nextSch.OffsetTime);
                    // The later checkpoint's own OffsetTime, negated, is applied on its task's
                    // start resource calendar. For example, an end at time T with offset 2 gives
                    // every predecessor T shifted by -2, and those predecessors then recurse with
                    // their own offsets.
                    DateTime preTime = CalPool.CalculateOffsetDateTime(resId, (DateTime)finishTime, -1 * offsetTime, false);

                    preIds.ForEach(p =>
                    {
                        EventScheduleDic[p].GuidanceFinishDate = preTime;
                    });

                    CalPreGuidanceFinishDate(preIds);
                }
            }
        }

        /// <summary>
        /// 计算反向管理点的指导完成时间
        /// </summary>
        private void CalPreGuidanceWorkOrderFinishDate(List<double> eventScheduleIds)
        {
            // Same backward walk as for event schedules, but the calendar resource comes from the
            // later checkpoint's plan task.
            foreach (var schId in eventScheduleIds)
            {
                var preIds = BeforeProductingDic.Where(p => p.Value == schId).Select(p => p.Key).ToList();

                if (preIds.Count > 0)
                {
                    var nextSch = EventWorkOrderScheduleDic[schId];

                    // This continue skips only this checkpoint, so the remaining end checkpoints
                    // are still walked.
                    if (!nextSch.ActualFinishDate.HasValue && !nextSch.GuidanceFinishDate.HasValue)
                        continue;

                    DateTime? finishTime = nextSch.ActualFinishDate.HasValue ? nextSch.ActualFinishDate.Value : nextSch.GuidanceFinishDate;
                    // Looks up the detail directly, so the later checkpoint's PlanTaskDetailId
                    // must exist in PlanTaskDetailDic.
                    string taskId = PlanTaskDetailDic[nextSch.PlanTaskDetailId].PlanTaskId;

                    if (PlanTaskResDic.ContainsKey(taskId))
                    {
                        double resId = PlanTaskResDic[taskId];
                        double offsetTime = Convert.ToDouble(nextSch.OffsetTime);
                        DateTime preTime = CalPool.CalculateOffsetDateTime(resId, (DateTime)finishTime, -1 * offsetTime, false);

                        // A result of DateTime.MinValue is not written. The recursion still
                        // follows, and predecessors without any date are then skipped by the
                        // continue above.
                        if (preTime > DateTime.MinValue)
                        {
                            preIds.ForEach(p =>
                            {
                                EventWorkOrderScheduleDic[p].GuidanceFinishDate = preTime;
                            });
                        }

                        // Recursion runs only when the resource was found, so predecessors of a
                        // checkpoint whose plan task has no resource entry are not walked.
                        CalPreGuidanceWorkOrderFinishDate(preIds);
                    }
                }
            }
        }

        /// <summary>
        /// 计算后续管理点指导完成时间
        /// </summary>
        /// <param name="eventScheduleIds"></param>
        private void CalNextGuidanceFinishDate(List<double> eventScheduleIds)
        {
            // Follows each chain one link at a time. The next checkpoint's date is the previous
            // checkpoint's actual finish, or else its guidance date, shifted by the next
            // checkpoint's OffsetTime.
            foreach (var id in eventScheduleIds)
            {
                var prevSch = EventScheduleDic[id];

                // A null or non-positive next id ends the chain. Each id visited must be a key in
                // AfterProductingDic, including those reached through the recursive call.
                if (AfterProductingDic[id] != null && AfterProductingDic[id] > 0)
                {
                    var nextSch = EventScheduleDic[AfterProductingDic[id].Value];

                    var prevProTask = ProTechOrderTaskDic[nextSch.ProcessTechOrderId];

                    DateTime finishTime = prevSch.ActualFinishDate.HasValue ? prevSch.ActualFinishDate.Value : prevSch.GuidanceFinishDate.Value;
                    double offsetTime = Convert.ToDouble(nextSch.OffsetTime);

                    // The calendar used is the EndResId of the next checkpoint's own task, not
                    // that of the previous one.
                    nextSch.GuidanceFinishDate = CalPool.CalculateOffsetDateTime(prevProTask.EndResId, finishTime, offsetTime);

                    CalNextGuidanceFinishDate(new List<double>() { nextSch.Id });
                }
            }
        }

        /// <summary>
        /// Forward walk for work-order checkpoints, mirroring CalNextGuidanceFinishDate.
        /// </summary>
        private void CalNextGuidanceEventWorkOrderFinishDate(List<double> eventScheduleIds)
        {
            foreach (var id in eventScheduleIds)
            {
                var prevEvent = EventWorkOrderScheduleDic[id];

                if (AfterProductingDic[id] != null && AfterProductingDic[id] > 0)
                {
                    var nextEvent = EventWorkOrderScheduleDic[AfterProductingDic[id].Value];
                    // This is the same entry as nextEvent, so the resource below comes from the
                    // next checkpoint's plan task.
                    var prevEventOrder = EventWorkOrderScheduleDic[nextEvent.Id];

                    DateTime finishTime = prevEvent.ActualFinishDate.HasValue ? prevEvent.ActualFinishDate.Value : prevEvent.GuidanceFinishDate.Value;
                    double offsetTime = Convert.ToDouble(nextEvent.OffsetTime);
                    string planTaskDetailId = prevEventOrder.PlanTaskDetailId;
                    // If the detail or its resource is missing, the next checkpoint keeps its
                    // current guidance date, and the walk still continues from it.
                    if (PlanTaskDetailDic.ContainsKey(planTaskDetailId))
                    {
                        var prevPlanTask = PlanTaskDetailDic[planTaskDetailId];
                        if (PlanTaskResDic.ContainsKey(prevPlanTask.PlanTaskId))
                        {
                            nextEvent.GuidanceFinishDate = CalPool.CalculateOffsetDateTime(PlanTaskResDic[prevPlanTask.PlanTaskId], finishTime, offsetTime);
                        }
                    }

                    CalNextGuidanceEventWorkOrderFinishDate(new List<double>() { nextEvent.Id });
                }
            }
        }
    }
}
