/*
 * Builds the paged list of urge records for event work order schedules linked to a critical event
 * flow. GetEventWorkOrderUrgeVMList first calls CalProductTime, which checks the guidance date
 * range and can write a production date range into the same criteria. The database query then
 * filters on that range and on plan, work order and product order codes. The rows are filled in
 * memory with owner data and recalculated guidance finish dates. They are then filtered again by
 * guidance date, finish state and owner employees, and only after that paged. The two employee
 * methods return employees joined to a user account.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Employees;
using CYVIVO.APS.Simulations.EventWorkOrderUrges.ViewModels;
using CYVIVO.Common.Users;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.Core.Common;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Simulations.EventSchedules;

namespace CYVIVO.APS.Simulations.EventWorkOrderUrges
{
    public class EventWorkOrderUrgeController : DomainController
    {
        /// <summary>
        /// 查询催办单列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<EventWorkOrderUrgeViewModel> GetEventWorkOrderUrgeVMList(EventWorkOrderUrgeViewModelCriteria criteria)
        {
            // Must run first: it changes criteria by filling ProductionDate, which the query below
            // filters on, and it throws ValidationException when no guidance bound is given.
            CalProductTime(criteria);
            var data = GetEventWorkOrderUrgeViewModels(criteria);
            // Several plan task detail rows can share a schedule, so the ids are de-duplicated
            // before the owner and schedule lookups.
            var eventWorkOrderScheduleIds = data.Select(p => p.EventScheduleId).Distinct().ToList();
            var list = GetCriticalEventFlowNodeOwner(eventWorkOrderScheduleIds);
            // One schedule may have many owners, so grouping lets each row find all of its owners
            // with one lookup.
            var criticalEventOwerDict = list.GroupBy(p => p.EventScheduleId)
                .ToDictionary(p => p.Key, p => p.ToList());
            var eventWorkOrderScheduleList = GetEventWorkOrderScheduleList(eventWorkOrderScheduleIds);
            // The guidance finish date loaded with the rows is replaced further down by the value
            // on these schedule entities after CalGuidanceTimeHandler has run over them. The
            // guidance filters below act on that replaced value.
            var calGuidanceTimeHandler = new CalGuidanceTimeHandler(eventWorkOrderScheduleList.ToList());
            calGuidanceTimeHandler.CalGuidanceEventWorkOrderScheduleFinishDate();
            // Built only after the handler has run, so it holds the GuidanceFinishDate values
            // present at that point.
            var guidanceFinishDateDict = eventWorkOrderScheduleList.ToDictionary(p => p.Id, p => p.GuidanceFinishDate);

            foreach (var item in data)
            {
                // Rows whose schedule has no owner keep their owner fields as loaded.
                if (criticalEventOwerDict.ContainsKey(item.EventScheduleId))
                {
                    // Each column is de-duplicated on its own, so the lists need not line up: two
                    // owners with codes 01 and 02 who share one name give codes "01;02" but a
                    // single name.
                    var userCodes = string.Join(";", criticalEventOwerDict[item.EventScheduleId].Select(t => t.UserCode).Distinct().ToArray());
                    var userNames = string.Join(";", criticalEventOwerDict[item.EventScheduleId].Select(t => t.UserName).Distinct().ToArray());
                    var userIds = string.Join(";", criticalEventOwerDict[item.EventScheduleId].Select(t => t.UserId).Distinct().ToArray());
                    item.CriticalEventOwnerName = userNames;
                    item.CriticalEventOwnerId = userIds;
                    item.CriticalEventOwnerCode = userCodes;
                    // EmployeeIds is what the Users filter further down matches against.
                    item.EmployeeIds = criticalEventOwerDict[item.EventScheduleId].Select(t => t.EmployeeId).Distinct().ToList();
                }

                if (guidanceFinishDateDict.ContainsKey(item.EventScheduleId))
                {
                    item.GuidanceFinishDate = guidanceFinishDateDict[item.EventScheduleId];
                }
            }

            //查询时对辅助导引时间进行过滤
            if (criteria.GuidanceDate.BeginValue.HasValue && criteria.GuidanceDate.EndValue.HasValue)
            {
                // With both bounds the range is inclusive at each end, as with a single bound.
                data = data.Where(p => p.GuidanceFinishDate >= criteria.GuidanceDate.BeginValue && p.GuidanceFinishDate <= criteria.GuidanceDate.EndValue).ToList();
            }
            else if (criteria.GuidanceDate.BeginValue.HasValue)
            {
                data = data.Where(p => p.GuidanceFinishDate >= criteria.GuidanceDate.BeginValue).ToList();
            }
            else if (criteria.GuidanceDate.EndValue.HasValue)
            {
                data = data.Where(p => p.GuidanceFinishDate <= criteria.GuidanceDate.EndValue).ToList();
            }

            //查询时对实际完工时间进行过滤
            if (criteria.IsFinished.HasValue && criteria.IsFinished.Value == State.Finished)
            {
                // State.Finished keeps only rows with an actual finish date, any other IsFinished
                // value keeps only rows without one, and null applies no filter.
                data = data.Where(p => p.ActualFinishDate.HasValue).ToList();
            }
            else if (criteria.IsFinished.HasValue)
            {
                data = data.Where(p => !p.ActualFinishDate.HasValue).ToList();
            }

            //按用户编码过滤
            if (!criteria.Users.IsNullOrEmpty())
            {
                var usercodelist = criteria.Users.Split(',').Select(x => Convert.ToDouble(x)).ToList();
                data = data.Where(x => x.EmployeeIds.Any(x1 => usercodelist.Contains(x1))).ToList(); 
            }

            var query = new EntityList<EventWorkOrderUrgeViewModel>();
            // A page number of zero or below is treated as page 1. For example, page 3 with size
            // 20 skips 40 rows and takes the next 20.
            var activePageNumber = criteria.PagingInfo.PageNumber <= 0 ? 1 : criteria.PagingInfo.PageNumber;

            // Paging is done in memory after all filters, because the guidance, finish and owner
            // filters act on values set in memory above.
            query.AddRange(data
                    .Skip((activePageNumber - 1) * criteria.PagingInfo.PageSize).Take(criteria.PagingInfo.PageSize)
                );
            // The total is the filtered count before paging, so the caller can work out the number
            // of pages.
            query.SetTotalCount(data.Count());
            return query;
        }

        /// <summary>
        /// At least one guidance bound is required. A production range is derived only when the
        /// caller gave none and both guidance bounds are present. With a single guidance bound the
        /// query runs with no production date filter.
        /// </summary>
        protected virtual void CalProductTime(EventWorkOrderUrgeViewModelCriteria criteria)
        {
            if (!criteria.GuidanceDate.BeginValue.HasValue && !criteria.GuidanceDate.EndValue.HasValue)
            {
                throw new ValidationException(StringExtension.L10N("要求完成时间必填"));
            }

            if (!criteria.ProductionDate.BeginValue.HasValue && !criteria.ProductionDate.EndValue.HasValue)
            {
                var cal = new CYVIVO.APS.Simulations.EventSchedules.CalProductTimeHandler();
                DateTime beginP, endP;
                if (criteria.GuidanceDate.BeginValue.HasValue && criteria.GuidanceDate.EndValue.HasValue)
                {
                    // The derived bounds come back through the out parameters and are written into
                    // criteria, so the later query uses the both-bounds production filter.
                    cal.CalProductTime(criteria.GuidanceDate.BeginValue.Value, criteria.GuidanceDate.EndValue.Value,out beginP, out endP);
                    criteria.ProductionDate.BeginValue = beginP;
                    criteria.ProductionDate.EndValue = endP;
                }
            }
        }

        /// <summary>
        /// 根据条件获取催办单视图
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        protected virtual IList<EventWorkOrderUrgeViewModel> GetEventWorkOrderUrgeViewModels(EventWorkOrderUrgeViewModelCriteria criteria)
        {
            // Each row is a plan task detail joined to its plan task, process tech order, product
            // order, resource, event schedule and critical event. In the projection a is the
            // detail, b the product order, c the schedule, d the critical event, e the plan task,
            // f the process tech order and g the resource. EventScheduleId is the schedule id,
            // which the caller groups by.
            var query = this.Query<PlanTaskDetail>()
                .Join<PlanTask>((c, d) => c.PlanTaskId == d.Id)
                .Join<ProcessTechOrder>((a, b) => a.ProcessTechTaskId == b.Id)
                .Join<ProcessTechOrder, ProductOrder>((c, d) => c.ProductOrderId == d.Id)
                .Join<PlanTask, Resources.WipResources.WipResource>((x, y) => x.ResourceId == y.Id)
                .Join<EventWorkOrderSchedule>((a, b) => a.Id == b.PlanTaskDetailId)
                .Join<EventWorkOrderSchedule, CriticalEvent>((x, y) => x.CriticalEventId == y.Id)
                .Where(x => x.CriticalEventFlowId != null)
                .Select<ProductOrder, EventWorkOrderSchedule, CriticalEvent, PlanTask, ProcessTechOrder, Resources.WipResources.WipResource>((a, b, c, d, e, f, g) => new
                {
                    Id = a.Id,
                    ProcessTechOrderCode = f.Code,
                    ProductOrderCode = b.Code,
                    EventScheduleId = c.Id,
                    CriticalNodeType = c.CriticalNodeType,
                    CriticalEventName = d.Name,
                    GuidanceFinishDate = c.GuidanceFinishDate,
                    PlanFinishDate = c.PlanFinishDate,
                    ActualFinishDate = c.ActualFinishDate,
                    Status = e.Status,
                    StartTime = e.StartTime,
                    EndTime = e.EndTime,
                    WorkOrderCode = a.WorkOrder,
                    PlanCode = e.PlanNo,
                    ResourceName = g.Name
                });

            // Exclusive when both bounds are set, inclusive for one bound.
            if (criteria.ProductionDate.BeginValue.HasValue && criteria.ProductionDate.EndValue.HasValue)
                query.Where<PlanTask>((q, p) => p.StartTime > criteria.ProductionDate.BeginValue && p.StartTime < criteria.ProductionDate.EndValue);
            else if (criteria.ProductionDate.BeginValue.HasValue)
                query.Where<PlanTask>((q, p) => p.StartTime >= criteria.ProductionDate.BeginValue);
            else if (criteria.ProductionDate.EndValue.HasValue)
                query.Where<PlanTask>((q, p) => p.StartTime <= criteria.ProductionDate.EndValue);

            // Code filters are substring matches, and a null or empty code skips its filter.
            if (!criteria.PlanCode.IsNullOrEmpty())
                query.Where<PlanTask>((q, p) => p.PlanNo.Contains(criteria.PlanCode));

            if (!criteria.WorkOrderCode.IsNullOrEmpty())
                query.Where<PlanTaskDetail>((q, p) => p.WorkOrder.Contains(criteria.WorkOrderCode));

            if (!criteria.ProductOrderCode.IsNullOrEmpty())
                query.Where<ProductOrder>((q, p) => p.Code.Contains(criteria.ProductOrderCode));

            // Turns the query into view models; everything after this point works on this list.
            var data = query.ToList<EventWorkOrderUrgeViewModel>();
            return data;
        }

        /// <summary>
        /// 根据关键节点id获取关注的管理者
        /// </summary>
        /// <param name="eventScheduleIds"></param>
        /// <returns></returns>
        public virtual List<EventWorkOrderUrgeData> GetCriticalEventFlowNodeOwner(List<double> eventScheduleIds)
        {
            // Passes the ids to DataProcessEx.SplitContains, whose callback loads the owners for
            // the ids it is given and returns them as a list.
            var list = DataProcessEx.SplitContains(eventScheduleIds, ids =>
            {
                // Links each owner through its flow node to the schedules on that node, then to
                // its user and that user's employee, giving one row per schedule and owner. In the
                // projection b is the schedule, c the user and d the employee. So UserCode and
                // UserName come from the employee, while UserId is the user's id.
                var data = this.Query<CriticalEventFlowNodeOwner>()
                    .Join<CriticalEventFlowNode>((a, b) => a.CriticalEventFlowNodeId == b.Id)
                    .Join<CriticalEventFlowNode, EventWorkOrderSchedule>((c, d) => c.Id == d.CriticalEventFlowNodeId)
                    .Join<User>((x, y) => x.UserId == y.Id)
                    .Join<User, Employee>((x, y) => x.EmployeeId == y.Id)
                    .Where<EventWorkOrderSchedule>((x, y) => ids.Contains(y.Id))
                    .Select<EventWorkOrderSchedule, User, Employee>((a, b, c, d) => new
                    {
                        EventScheduleId = b.Id,
                        UserId = c.Id,
                        UserCode = d.Code,
                        UserName = d.Name,
                        EmployeeId=d.Id
                    })
                    .ToList<EventWorkOrderUrgeData>();
                return data.ToList();
            });

            return list;
        }

        /// <summary>
        /// 根据关键节点id获取辅助导引时间，用于转换时间
        /// </summary>
        /// <param name="eventScheduleIds"></param>
        /// <returns></returns>
        public virtual EntityList<EventWorkOrderSchedule> GetEventWorkOrderScheduleList(List<double> eventScheduleIds)
        {
            // Loads the full schedule entities by id; the caller runs the guidance calculation
            // over them.
            return EntityQueryerExtension.SplitContains(eventScheduleIds, tmpIds => this.Query<EventWorkOrderSchedule>()
                .Where(p => tmpIds.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// Returns a page of employees joined to a user account, narrowed to codes containing
        /// keyword when one is given.
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeList(PagingInfo pagingInfo, string keyword)
        {
            var employees = this.Query<Employee>()
                .Join<User>((x, y) => x.Id == y.EmployeeId);
            if (keyword.IsNotEmpty())
                employees.Where(p => p.Code.Contains(keyword));

            return employees.ToList<Employee>(pagingInfo);
        }

        /// <summary>
        /// Uses the same join as GetEmployeeList, but with no keyword filter and no paging.
        /// </summary>
        public virtual EntityList<Employee> GetEmployees()
        {
            var employees = this.Query<Employee>()
                .Join<User>((x, y) => x.Id == y.EmployeeId);
            return employees.ToList<Employee>();
        }
    }
}
