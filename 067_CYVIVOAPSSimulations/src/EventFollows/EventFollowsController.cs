/*
 * Builds a paged list of critical-event follow-up rows. GetEventFollowVMList first calls
 * CalProductTime, which checks that both guidance bounds are set and, if no production range was
 * given, derives one and writes it back onto the criteria. GetEventFollowViewModels then loads
 * joined order, schedule, event and plan-task rows and filters them by that production range. The
 * rows are merged per schedule and given owner user codes and computed guidance finish dates, both
 * fetched by schedule id. Finally they are filtered by guidance date and finish state, then paged.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Simulations.EventFollows.ViewModels;
using CYVIVO.APS.Simulations.EventSchedules;
using CYVIVO.Common.Users;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.APS.Simulations.EventFollows
{
    public class EventFollowsController : DomainController
    {
        /// <summary>
        /// Returns one page of merged rows. The total count set on the result is the number of rows
        /// left after all filtering, not the page size.
        /// </summary>
        public virtual EntityList<EventFollowViewModel> GetEventFollowVMList(EventFollowViewModelCriteria criteria)
        {

            // Must run before the load below, because it fills criteria.ProductionDate, which
            // GetEventFollowViewModels filters on. It throws a ValidationException when either
            // guidance bound is missing, so nothing is queried in that case.
            CalProductTime(criteria);
            var eventFollowVMs = GetEventFollowViewModels(criteria);

            // The load yields one row per plan task, so the same schedule id can repeat. Distinct
            // keeps the owner and schedule lookups from asking for it twice.
            var eventScheduleIds = eventFollowVMs.Select(p => p.EventScheduleId).Distinct().ToList();
            var eventScheduleOwner = GetCriticalEventFlowNodeOwner(eventScheduleIds);
            // Grouping by schedule lets each merged row below find all of its owners with one
            // dictionary lookup.
            var eventScheduleOwnerDict = eventScheduleOwner.GroupBy(p => p.EventScheduleId).ToDictionary(p => p.Key, p => p.ToList());
            var eventScheduleList = GetEventScheduleList(eventScheduleIds);
            var calGuidanceTimeHandler = new CalGuidanceTimeHandler(eventScheduleList.ToList());
            // The dictionary on the next line reads GuidanceFinishDate from these schedules, so it
            // has to be built after this call.
            calGuidanceTimeHandler.CalGuidanceFinishDate();
            // Keyed by schedule id. It supplies each row's GuidanceFinishDate, which is the value
            // the guidance-date filter below compares.
            var eventScheduleGuidance = eventScheduleList.ToDictionary(p => p.Id, p => p.GuidanceFinishDate);

            var eventFollowVMList = new List<EventFollowViewModel>();
            // Merges the plan-task rows of one schedule into one item, keeping the earliest start
            // and the latest end. Rows that differ in status become one item.
            eventFollowVMs.GroupBy(x => new { x.ProcessTechOrderCode, x.ProductOrderCode, x.CriticalEventName, x.EventScheduleId, x.PlanFinishDate, x.ActualFinishDate, x.CriticalNodeType }).ForEach(x =>
            {
                // StartTime and EndTime span all rows of the group; for example, rows 08:00–10:00
                // and 09:00–12:00 give 08:00–12:00. GuidanceFinishDate is not part of the key and
                // is set later from the schedule dictionary.
                var eventFollowVM = new EventFollowViewModel()
                {
                    ProcessTechOrderCode = x.Key.ProcessTechOrderCode,
                    ProductOrderCode = x.Key.ProductOrderCode,
                    EventScheduleId = x.Key.EventScheduleId,
                    CriticalEventName = x.Key.CriticalEventName,
                    PlanFinishDate = x.Key.PlanFinishDate,
                    ActualFinishDate = x.Key.ActualFinishDate,
                    Status = x.First().Status,
                    StartTime = x.Min(p => p.StartTime),
                    EndTime = x.Max(p => p.EndTime)
                };
                // For a Simple node the status of the earliest-starting row wins. For a Multiple
                // node the status of the latest-starting row wins.
                if (x.Count() > 1)
                {
                    // For a node type that is neither Simple nor Multiple, the status of the first
                    // row, set in the initializer, is kept.
                    if (x.Key.CriticalNodeType == CriticalNodeType.Simple)
                        eventFollowVM.Status = x.OrderBy(p => p.StartTime).First().Status;
                    else if (x.Key.CriticalNodeType == CriticalNodeType.Multiple)
                        eventFollowVM.Status = x.OrderByDescending(p => p.StartTime).First().Status;
                }

                eventFollowVMList.Add(eventFollowVM);
            });

            foreach (var item in eventFollowVMList)
            {
                // A schedule with no owners leaves CriticalEventOwnerName unset.
                if (eventScheduleOwnerDict.ContainsKey(item.EventScheduleId))
                {
                    // User codes are deduplicated and joined with semicolons; for example, owners
                    // U1, U2, U1 give "U1;U2". The field receives codes, not names.
                    var userCodes = string.Join(";", eventScheduleOwnerDict[item.EventScheduleId].Select(t => t.UserCode).Distinct().ToArray());
                    item.CriticalEventOwnerName = userCodes;
                }
                // A row whose schedule has no entry keeps the default GuidanceFinishDate.
                if (eventScheduleGuidance.ContainsKey(item.EventScheduleId))
                {
                    item.GuidanceFinishDate = eventScheduleGuidance[item.EventScheduleId];
                }
            }
            //四种情况
            //1:要求完成开始时间和结束都为空
            //2：要求完成开始时间为空，结束时间不为空
            //3：要求完成开始时间不为空，结束时间为空
            //4：要求完成开始时间和结束都不为空

            //1:直接OK
            if (criteria.GuidanceDate.BeginValue.HasValue && criteria.GuidanceDate.EndValue.HasValue)
            {
                //4:要求完成开始时间和结束都不为空
                eventFollowVMList = eventFollowVMList.Where(p => p.GuidanceFinishDate >= criteria.GuidanceDate.BeginValue && p.GuidanceFinishDate <= criteria.GuidanceDate.EndValue).ToList();
            }
            else if (criteria.GuidanceDate.BeginValue.HasValue)
            {
                //3：要求完成开始时间不为空，结束时间为空
                eventFollowVMList = eventFollowVMList.Where(p => p.GuidanceFinishDate >= criteria.GuidanceDate.BeginValue).ToList();
            }
            else if (criteria.GuidanceDate.EndValue.HasValue)
            {
                //要求完成开始时间为空，结束时间不为空
                eventFollowVMList = eventFollowVMList.Where(p => p.GuidanceFinishDate <= criteria.GuidanceDate.EndValue).ToList();
            }

            // Finished keeps only rows that have an ActualFinishDate, and any other value keeps
            // only rows without one. With no value the list is left as it is.
            if (criteria.IsFinished.HasValue)
            {
                if (criteria.IsFinished.Value == State.Finished)
                {
                    eventFollowVMList = eventFollowVMList.Where(p => p.ActualFinishDate != null).ToList();
                }
                else
                {
                    eventFollowVMList = eventFollowVMList.Where(p => p.ActualFinishDate == null).ToList();
                }
            }

            var result = new EntityList<EventFollowViewModel>();
            // A page number of zero or below is treated as page 1. For example, page 3 with size
            // 20 skips 40 rows and takes the next 20.
            var pageNum = criteria.PagingInfo.PageNumber <= 0 ? 1 : criteria.PagingInfo.PageNumber;
            result.AddRange(eventFollowVMList.Skip((pageNum - 1) * criteria.PagingInfo.PageSize).Take(criteria.PagingInfo.PageSize));
            result.SetTotalCount(eventFollowVMList.Count);
            return result;


        }

        /// <summary>
        /// Modifies the criteria in place. The derived range is used only when neither production
        /// bound is set; a production range with just one bound is kept as given.
        /// </summary>
        protected virtual void CalProductTime(EventFollowViewModelCriteria criteria)
        {
            if (criteria.GuidanceDate.BeginValue == null || criteria.GuidanceDate.EndValue == null)
            {
                throw new ValidationException("要求完成时间必填".L10N());
            }

            if (criteria.ProductionDate.BeginValue == null && criteria.ProductionDate.EndValue == null)
            {
                var calProductTimeHandler = new CalProductTimeHandler();
                // The throw above guarantees both guidance bounds are present here.
                if (criteria.GuidanceDate.BeginValue.HasValue && criteria.GuidanceDate.EndValue.HasValue)
                {
                    calProductTimeHandler.CalProductTime(criteria.GuidanceDate.BeginValue.Value, criteria.GuidanceDate.EndValue.Value, out var productStart, out var productEnd);
                    criteria.ProductionDate.BeginValue = productStart;
                    criteria.ProductionDate.EndValue = productEnd;
                }
            }
        }

        /// <summary>
        /// Loads one row per plan task belonging to an event schedule, along with the schedule's
        /// order codes, event name and dates. It then filters in memory on the plan task's start
        /// time.
        /// </summary>
        protected virtual IList<EventFollowViewModel> GetEventFollowViewModels(EventFollowViewModelCriteria criteria)
        {
            Expression<Func<ProcessTechOrder, ProductOrder, EventSchedule, CriticalEvent, PlanTask, object>> expression = (a, b, c, d, e) => new
            {
                Id = a.Id,
                ProcessTechOrderCode = a.Code,
                ProductOrderCode = b.Code,
                EventScheduleId = c.Id,
                CriticalNodeType = c.CriticalNodeType,
                CriticalEventName = d.Name,
                GuidanceFinishDate = c.GuidanceFinishDate,
                PlanFinishDate = c.PlanFinishDate,
                ActualFinishDate = c.ActualFinishDate,
                Status = e.Status,
                StartTime = e.StartTime,
                EndTime = e.EndTime
            };

            // The product-order filter matches any code containing the given text and applies only
            // when that text is not empty. Rows are ordered by process tech order Id and loaded
            // into memory before the date filter runs.
            var list = Query<ProcessTechOrder>().Join<ProductOrder>((a, b) => a.ProductOrderId == b.Id).Join<EventSchedule>((a, b) => a.Id == b.ProcessTechOrderId).Join<EventSchedule, CriticalEvent>((x, y) => x.CriticalEventId == y.Id).Join<PlanTaskDetail>((a, b) => a.Id == b.ProcessTechTaskId).Join<PlanTaskDetail, PlanTask>((x, y) => x.PlanTaskId == y.Id).WhereIf<ProductOrder>(criteria.ProductOrderCode.IsNotEmpty(), (o, p) => p.Code.Contains(criteria.ProductOrderCode))
                .Select<ProductOrder, EventSchedule, CriticalEvent, PlanTask>(expression).OrderBy(p => p.Id).ToList<EventFollowViewModel>();

            // When both bounds are set, both comparisons are strict, so a start time equal to
            // either bound is dropped. With only one bound, the comparison includes the bound.
            if (criteria.ProductionDate.BeginValue.HasValue && criteria.ProductionDate.EndValue.HasValue)
            {
                list = list.Where(p => p.StartTime > criteria.ProductionDate.BeginValue && p.StartTime < criteria.ProductionDate.EndValue).ToList();
            }
            else if (criteria.ProductionDate.BeginValue.HasValue)
            {
                list = list.Where(p => p.StartTime >= criteria.ProductionDate.BeginValue).ToList();
            }
            else if (criteria.ProductionDate.EndValue.HasValue)
            {
                list = list.Where(p => p.StartTime <= criteria.ProductionDate.EndValue).ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取事件跟进节点的负责人
        /// </summary>
        /// <param name="eventScheduleIds"></param>
        /// <returns></returns>
        public virtual List<EventFollowData> GetCriticalEventFlowNodeOwner(List<double> eventScheduleIds)
        {
            // SplitContains hands over the ids in the groups its callback receives. Each group is
            // queried with a Contains on the schedule id, and the results are returned as one
            // list.
            var result = eventScheduleIds.SplitContains((ids) =>
            {
                Expression<Func<CriticalEventFlowNodeOwner, EventSchedule, User, object>> expression = (a, b, c) => new
                {
                    EventScheduleId = b.Id,
                    UserId = c.Id,
                    UserCode = c.Code
                };
                // Owners are reached from the owner through its flow node and the schedule
                // pointing at that node, then to the user. A schedule with several owners yields
                // one row per owner.
                return Query<CriticalEventFlowNodeOwner>().Join<CriticalEventFlowNode>((a, b) => a.CriticalEventFlowNodeId == b.Id).Join<CriticalEventFlowNode, EventSchedule>((c, d) => c.Id == d.CriticalEventFlowNodeId).Join<User>((x, y) => x.UserId == y.Id).Where<EventSchedule>((x, y) => ids.Contains(y.Id))
              .Select<EventSchedule, User>(expression).ToList<EventFollowData>().ToList();
            });

            return result;
        }

        /// <summary>
        /// 获取事件安排信息
        /// </summary>
        /// <param name="eventScheduleIds"></param>
        /// <returns></returns>
        public virtual EntityList<EventSchedule> GetEventScheduleList(List<double> eventScheduleIds)
        {
            // Uses the same SplitContains pattern as the owner lookup, selecting schedules whose
            // Id is in each group of ids.
            var result = eventScheduleIds.SplitContains((tmpIds) =>
            {
                return Query<EventSchedule>().Where(p => tmpIds.Contains(p.Id)).ToList();
            });
            return result;
        }

    }
}
