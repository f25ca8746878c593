/*
 * Serves lookups for editing critical event rules: rules by process tech type and flow type,
 * enabled flows searched by code, and items searched by code and optionally narrowed to a process
 * tech. Narrowing goes from the process tech to the route nodes that use it, then to their routes,
 * then to items whose default plan uses one of those routes. The flow and item lists come back
 * paged from the given PagingInfo; the rule list does not.
 */
using CYVIVO.APS.CriticalEvents.Enums;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.CriticalEvents
{
    public partial class CriticalEventRuleController : DomainController
    {
        /// <summary>
        /// 获取关键事件规则信息
        /// </summary>
        /// <param name="processTechTypeIds"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventRule> GetCriticalEventRules(List<double> processTechTypeIds, CriticalEventFlowType type)
        {
            var query = Query<CriticalEventRule>();
            // A null or empty id list adds no type filter, so rules of all process tech types with
            // the given flow type are returned.
            if (processTechTypeIds != null && processTechTypeIds.Count > 0)
            {
                query.Where(p => processTechTypeIds.Contains(p.ProcessTechTypeId));
            }
            query.Where(x => x.CriticalEventFlow.CriticalEventFlowType == type);
            return query.ToList();
        }

        /// <summary>
        /// 获取关键事件流程
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventFlow> GetCriticalEventFlow(PagingInfo pagingInfo, string keyword)
        {
            var query = Query<CriticalEventFlow>().Where(p => p.IsEnable == true);
            // Uses IsNullOrEmpty, so a whitespace-only keyword still filters by code here, while
            // GetAllItems ignores it.
            if (!string.IsNullOrEmpty(keyword))
            {
                query.Where(p => p.Code.Contains(keyword));
            }
            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 获取所有物料
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Item> GetAllItems(double? processTechId, PagingInfo pagingInfo, string keyword)
        {
            var query = Query<Item>();
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                query=query.Where(p => p.Code.Contains(keyword));
            }
            // Without a process tech id, all items matching the keyword are paged directly;
            // otherwise the keyword query is passed on and narrowed further.
            if (processTechId != null)
            {
                var entitys = GetItemListByProTechId(query, processTechId.Value, pagingInfo);
                return entitys;
            }
            else
            {
                return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            }
        }

        /// <summary>
        /// 按制程工艺筛选物料：默认制程路线中含该制程工艺的物料
        /// </summary>
        protected virtual EntityList<Item> GetItemListByProTechId(IEntityQueryer<Item> query, double processTechId, PagingInfo pagingInfo)
        {
            // Example: if tech 5 sits on two nodes of route 10 and one node of route 11, Distinct
            // gives route ids [10, 11].
            var routeIds = Query<CYVIVO.APS.ProcessTechRoutes.ProcessTechRouteNode>().Where(p => p.ProcessTechId == processTechId)
                .ToList().Select(p => p.ProcessTechRouteId).Distinct().ToList();
            // Only ItemPlanEx rows marked IsDefault count, so an item whose default plan uses
            // another route is left out even if a non-default plan uses route 10.
            var itemIds = routeIds.SplitContains(tmpIds => Query<CYVIVO.APS.Items.ItemPlanEx>().Where(p => p.IsDefault && tmpIds.Contains(p.ProcessTechRouteId)).ToList())
                .Select(p => p.ItemId).Distinct().ToList();
            query.Where(p => itemIds.Contains(p.Id));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
