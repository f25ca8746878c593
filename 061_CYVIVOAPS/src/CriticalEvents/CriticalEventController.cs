/*
 * Runs queries and saves for critical events: owners per event, process techs filtered by type and
 * keyword, event schedules per process tech order, and a duplicate check for event rules. Each
 * method builds its own query through Query<T>() and returns a paged EntityList, one entity or
 * plain ids. Only AddCriticalEventOwnerList writes, saving the caller's list through
 * RepositoryFactory once every new owner has been checked against stored rows.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.CriticalEvents.Enums;

namespace CYVIVO.APS.CriticalEvents
{
    public partial class CriticalEventController : DomainController
    {
        /// <summary>
        /// Returns the owners of one event, sorted by sortInfo and cut to pagingInfo, with view
        /// properties loaded eagerly.
        /// </summary>
        public virtual EntityList<CriticalEventOwner> GetUsersByCriticalEventId(double criticalEventId,List<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return Query<CriticalEventOwner>()
                .Where(r => r.CriticalEventId == criticalEventId)
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取工艺路线
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProcessTech> GetProcessTechProcessTechTypeId( double? processTechTypeId, PagingInfo pagingInfo = null, string keyword = null)
        {
            // Filters are stacked on one query, so keyword and type combine as AND; with neither
            // given, every process tech is returned.
            var result = Query<ProcessTech>();
            // A null, empty or whitespace-only keyword adds no filter; otherwise it matches a
            // substring of Code or Name, e.g. "A1" matches code "PA10".
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                result = result.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            // A null type id means any type; pagingInfo defaults to null, which is passed straight
            // to ToList.
            if (processTechTypeId != null)
            {
                result = result.Where(p => p.ProcessTechTypeId == processTechTypeId);
            }
            return result.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

        }
        /// <summary>
        /// 事件规则是否重复
        /// </summary>
        /// <param name="persistenceStatus">保存状态</param>
        /// <returns></returns>
        public virtual bool IsCriticalEventRuleDuplicate(CriticalEventRule criticalEventRule, PersistenceStatus persistenceStatus)
        {
            // The duplicate key is the tuple (ProcessTechTypeId, flow type, ProcessTechId,
            // ItemId); a rule with no CriticalEventFlow is never reported as a duplicate.
            var result = false;
            var criticalEventRuleId = criticalEventRule.Id;
            var processTechTypeId = criticalEventRule.ProcessTechTypeId;
            if (criticalEventRule.CriticalEventFlow != null)
            {
                // The rule's values are copied into locals so the query expression compares
                // against plain values.
                var _type = criticalEventRule.CriticalEventFlow.CriticalEventFlowType;
                var _processTechId = criticalEventRule.ProcessTechId;
                var _itemId = criticalEventRule.ItemId;

                var entity = Query<CriticalEventRule>().
                    Where(p => p.ProcessTechTypeId == processTechTypeId
                    && p.CriticalEventFlow.CriticalEventFlowType == _type
                    && p.ProcessTechId == _processTechId
                    && p.ItemId == _itemId).FirstOrDefault();
                //编辑
                if (persistenceStatus == PersistenceStatus.Modified)
                {
                    //1:如果找到了说明已经有记录了,因为是“且”的关系，上面的sql只要存在一个就继续下面的操作
                    if (entity != null && entity.Id != criticalEventRuleId)
                    {
                        result = true;
                    }
                }
                else//新增
                {
                    // Any status other than Modified is treated as a new rule, so any stored match
                    // counts as a duplicate.
                    result = entity != null;
                }
            }

            return result;
        }
        /// <summary>
        /// 获取所有的关键事件负责人
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventOwner> GetCriticalEventOwnerList(double[] ids)
        {
            // ids.Contains filters owners to any listed event id; null paging returns every match,
            // and an empty array returns none.
            var criticalEventOwners = Query<CriticalEventOwner>()
                .Where(p => ids.Contains(p.CriticalEventId))
                .ToList(null,new EagerLoadOptions().LoadWithViewProperty());
            return criticalEventOwners;
        }
        /// <summary>
        /// 批量新增事件
        /// </summary>
        /// <param name="eventOwnerList"></param>
        /// <param name="savedData">需要保存的事件数据</param>
        /// <returns></returns>
		public virtual bool AddCriticalEventOwnerList(List<CriticalEventOwner> eventOwnerList, EntityList savedData)
		{
                // Each input is copied into a fresh CriticalEventOwner carrying only UserId and
                // CriticalEventId, so other fields on the input are not saved.
                foreach (var eventOwner in eventOwnerList)
                {
                     var entity = new CriticalEventOwner();
                    entity.UserId = eventOwner.UserId;
                    entity.CriticalEventId = eventOwner.CriticalEventId;
                    // One query per owner checks stored rows for the same event and user pair;
                    // owners added earlier in this loop are not yet stored, so two equal pairs in
                    // the input are both added.
                    var entity1 = Query<CriticalEventOwner>().Where(p => p.CriticalEventId == entity.CriticalEventId && p.UserId == entity.UserId).FirstOrDefault();
                    if (entity1 != null)
                    {
                        // Throwing here stops the loop before Save, so nothing is written, but
                        // owners already added to savedData stay in that list.
                        throw new ValidationException("{0}不能存在相同负责人".L10nFormat("CriticalEventOwner"));
                    }
                    savedData.Add(entity);
                }
                // The whole savedData list is saved, including any entities the caller put in it
                // beforehand; the method returns true whenever it gets past this line.
                RepositoryFactory.Save(savedData);//保存

                return true;
            

		}

        /// <summary>
        /// 关键事件进度列表
        /// </summary>
        /// <param name="processTechOrderIds"></param>
        public virtual EntityList<EventSchedule> GetEventScheduleList(List<double> processTechOrderIds)
        {
            EagerLoadOptions elo = new EagerLoadOptions().LoadWithViewProperty();
            return GetEventScheduleList(processTechOrderIds, elo);
        }

        public virtual EntityList<EventSchedule> GetEventScheduleList(List<double> processTechOrderIds, EagerLoadOptions elo)
        {
            // The query runs in the lambda on tmpIds, the subsets of ids that SplitContains hands
            // it, and eventList holds the combined result.
            var eventList = processTechOrderIds.SplitContains(tmpIds =>
            {
                return Query<EventSchedule>()
                       .Where(p => tmpIds.Contains(p.ProcessTechOrderId))
                       .ToList(null, elo);
            });

            var result = new EntityList<EventSchedule>();
            // Rows are sorted by CriticalNodeType, then SerialNumber: (2,1), (1,3), (1,1) become
            // (1,1), (1,3), (2,1).
            result.AddRange(eventList.OrderBy(p => p.CriticalNodeType).ThenBy(p => p.SerialNumber));

            return result;
        }

        /// <summary>
        /// 关键事件进度列表
        /// </summary>
        /// <param name="processTechOrderId"></param>
        public virtual EntityList<EventSchedule> GetEventScheduleList(double processTechOrderId)
        {
            // Unlike the list overloads, this one applies no eager loading and no ordering, so
            // rows come back in query order.
            var eventList = Query<EventSchedule>()
                .Where(p => p.ProcessTechOrderId == processTechOrderId)
                .ToList();
            return eventList;
        }

        /// <summary>
        /// ID工艺路线工单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ProcessTechOrder GetProcessTechOrderById(double id)
        {
            // Returns null when no order has this id.
            return Query<ProcessTechOrder>()
                .Where(p => p.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// 工艺路线工单工单
        /// </summary>
        /// <returns></returns>
        public virtual List<double> GetPTOrderIdsWithEventSchedule()
        {
            // Gives each process tech order id that has at least one event schedule once; null
            // paging returns every id.
            return Query<EventSchedule>().Select(p => p.ProcessTechOrderId).Distinct().ToList<double>((PagingInfo)null).ToList();
        }
    }
}
