/*
 * Serves queries over work-order event schedule rows and their view model, and also clears dates
 * and deletes rows. Each search filter is added only when its criterion is present. Text filters
 * match by substring, and a query that joins other tables matches on their columns. The write
 * methods load the rows first, change them in memory and then save them through RepositoryFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Data.Common;
using System.ComponentModel.DataAnnotations;
using CYVIVO.APS.CriticalEvents;
using System.Data;
using CYVIVO.Common.Users;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// 工单事件进度
    /// 
    /// </summary>
    public class EventWorkOrderScheduleController : DomainController
    {
        #region 查询

        /// <summary>
        /// 按查询条件获取工单关键事件进度
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<EventWorkOrderScheduleViewModel> GetEventWorkOrderScheduleList(EventWorkOrderViewModelScheduleCriteria criteria)
        {
            // With every criterion empty or default, no filter is added and the result is all
            // view-model rows, paged.
            var query = Query<EventWorkOrderScheduleViewModel>();
            // ProductionOrderCode and ProductOrderCode both test the same ProductOrderCode column.
            // If both are given, the chained Where calls require both substrings to appear.
            if (!string.IsNullOrEmpty(criteria.ProductionOrderCode))
                query = query.Where(p => p.ProductOrderCode.Contains(criteria.ProductionOrderCode));
            if (!string.IsNullOrEmpty(criteria.ProductOrderCode))
                query = query.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
            // TechCode and ProcessTechCode both test ProcessTechCode, and they combine with AND in
            // the same way.
            if (!string.IsNullOrEmpty(criteria.TechCode))
                query = query.Where(p => p.ProcessTechCode.Contains(criteria.TechCode));
            if (!string.IsNullOrEmpty(criteria.ProcessTechCode))
                query = query.Where(p => p.ProcessTechCode.Contains(criteria.ProcessTechCode));
            if (!string.IsNullOrEmpty(criteria.TechName))
                query = query.Where(p => p.ProcessTechName.Contains(criteria.TechName));
            if (!string.IsNullOrEmpty(criteria.PlanCode))
                query = query.Where(p => p.PlanCode.Contains(criteria.PlanCode));
            if (!string.IsNullOrEmpty(criteria.WorkOrderCode))
                query = query.Where(p => p.WorkOrderCode.Contains(criteria.WorkOrderCode));
            // Matched by exact equality, unlike the substring filters around it.
            if (!string.IsNullOrEmpty(criteria.PlanTaskDetailId))
                query = query.Where(p => p.PlanTaskDetailId == criteria.PlanTaskDetailId);
            if (!string.IsNullOrEmpty(criteria.ResourceName))
                query = query.Where(p => p.ResourceName.Contains(criteria.ResourceName));
            // 状态不可为空：取默认值时不按状态筛选
            if (criteria.Status != default(TaskPlanStatus))
                query = query.Where(p => p.Status == criteria.Status);
            // Each bound is optional and inclusive. For example, a BeginValue of 1 March with no
            // EndValue keeps only rows whose StartTime is on or after 1 March.
            var range = criteria.PlanBeginTime;
            if (range != null && range.BeginValue.HasValue)
                query = query.Where(p => p.StartTime >= range.BeginValue.Value);
            if (range != null && range.EndValue.HasValue)
                query = query.Where(p => p.StartTime <= range.EndValue.Value);
            // Sorts by StartTime, applies the paging in criteria.PagingInfo, and loads view
            // properties.
            return query.OrderBy(p => p.StartTime).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 通過計劃明細ID獲取事件進度
        /// </summary>
        /// <param name="planTaskDetailId"></param>
        /// <returns></returns>
        public virtual EntityList<EventWorkOrderSchedule> GetEventWorkOrderScheduleList(string planTaskDetailId)
        {
            // Returns the rows of one plan task detail with view properties loaded, sorted by
            // CriticalNodeType and then SerialNumber.
            var result = Query<EventWorkOrderSchedule>().Where(P => P.PlanTaskDetailId == planTaskDetailId).OrderBy(e => e.CriticalNodeType).OrderBy(m => m.SerialNumber).ToList(new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 通過計劃明細ID集合獲取事件進度集合
        /// </summary>
        /// <param name="planDetailedIds"></param>
        /// <returns></returns>
        public virtual EntityList<EventWorkOrderSchedule> GetEventWorkOrderScheduleList(List<string> planDetailedIds)
        {
            // Set-based version of the lookup above. DeleteEventWorkOrderSchedule uses it to find
            // rows to remove.
            var result = Query<EventWorkOrderSchedule>().Where(p => planDetailedIds.Contains(p.PlanTaskDetailId)).OrderBy(e => e.CriticalNodeType).OrderBy(m => m.SerialNumber).ToList(new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 通过工艺单和关键事件以及 workordercode 查询
        /// </summary>
        /// <param name="proTecOrderCode"></param>
        /// <param name="evenCode"></param>
        /// <param name="workOrderCode"></param>
        /// <returns></returns>
        public virtual EventWorkOrderSchedule GetEventWorkOrderScheduleByCode(string proTecOrderCode, string evenCode,string workOrderCode)
        {
            // Inner joins to PlanTaskDetail, CriticalEvent and ProcessTechOrder. A row is returned
            // only when all three codes match, and null is returned when none do. With several
            // matches and no ordering, which one comes first is not fixed.
            var query = Query<EventWorkOrderSchedule>();

            var result = query.Join<PlanTaskDetail>((c, d) => c.PlanTaskDetailId == d.Id)
                .Join<CriticalEvent>((c, d) => c.CriticalEventId == d.Id)
                .Join<ProcessTechOrder>((a, b) => a.ProcessTechOrderId == b.Id)
                .Where<ProcessTechOrder>((o, p) => p.Code == proTecOrderCode)
                .Where<CriticalEvent>((m, n) => n.Code == evenCode)
                .Where<PlanTaskDetail>((m, n) =>n.WorkOrder == workOrderCode)
                .FirstOrDefault();
            return result;
        }


        /// <summary>
        /// 保存时将时间归零
        /// </summary>
        /// <param name="ids"></param>
        public virtual void EventWorkOrderScheduleDateClear(List<double> ids) {
            // Ids that do not match a row are skipped without error.
            var eventWorkOrderSchedule = Query<EventWorkOrderSchedule>().Where(p => ids.Contains(p.Id)).ToList();
            eventWorkOrderSchedule.ForEach(p => {
                p.ActualFinishDate = null;
                p.PlanFinishDate = null;
            });

            // Saves inside a transaction on the APS connection. If Save throws, Complete is never
            // reached and the scope does not commit.
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {

                RepositoryFactory.Save(eventWorkOrderSchedule);

                scope.Complete();
            }
        }

        #endregion

        /// <summary>
        /// Loads every row of the given detail ids, marks each one Deleted and saves them in one
        /// call. Unlike the date clear, this method opens no transaction scope of its own.
        /// </summary>
        public virtual void DeleteEventWorkOrderSchedule(List<string> detailids)
        {
            var list = GetEventWorkOrderScheduleList(detailids);
            foreach (var d in list)
            {
                d.PersistenceStatus = PersistenceStatus.Deleted;
            }
            RepositoryFactory.Save(list);
        }

        /// <summary>
        /// 获取关键事件节点责任人
        /// </summary>
        /// <param name="eventScheduleIds">事件ids</param>
        /// <returns></returns>
        public virtual List<EventWorkOrderScheduleUserData> GetCriticalEventFlowNodeOwner(List<double> eventScheduleIds)
        {
            // Follows the join chain owner → flow node → schedule row → user. The result holds one
            // pair per owner of each requested row. A row whose node has no owner is absent, and a
            // node with several owners yields several pairs.
            var eventWorkOrderSchedule = Query<CriticalEventFlowNodeOwner>().Join<CriticalEventFlowNode>((a, b) => a.CriticalEventFlowNodeId == b.Id)
                .Join<CriticalEventFlowNode, EventWorkOrderSchedule>((c, d) => c.Id == d.CriticalEventFlowNodeId)
                .Join<User>((x, y) => x.UserId == y.Id)
                .Where<EventWorkOrderSchedule>((x, y) => eventScheduleIds.Contains(y.Id))
                .Select<EventWorkOrderSchedule, User>((a, b, c) => new
                {
                    EventScheduleId = b.Id,
                    UserId = c.Id
                }).ToList<EventWorkOrderScheduleUserData>().ToList();
            return eventWorkOrderSchedule;
        }

        /// <summary>
        /// 按工单集合查询工单事件进度
        /// </summary>
        /// <param name="workOrderNo">工单集合</param>
        /// <returns></returns>
        public virtual EntityList<EventWorkOrderSchedule> GetWorkOrderScheduleList(List<string> workOrderNo)
        {
            // Work orders are matched through the joined PlanTaskDetail.WorkOrder. The results are
            // sorted and eager-loaded like the other list queries.
            var result = Query<EventWorkOrderSchedule>().Join<PlanTaskDetail>((x, y) => x.PlanTaskDetailId == y.Id).Where<PlanTaskDetail>((a, b) => workOrderNo.Contains(b.WorkOrder)).OrderBy(e => e.CriticalNodeType).OrderBy(m => m.SerialNumber).ToList(new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

    }
}
