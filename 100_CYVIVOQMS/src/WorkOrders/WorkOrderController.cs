/*
 * Builds work-order lookups: paged lists filtered by number, product code, plan dates or keyword,
 * a single lookup by number, and id-to-number dictionaries. When an inspection type applies, list
 * queries keep only work orders whose product is in an item category linked to an inspection group
 * of that type that has the current identity as a member. GetWorkOrdersFromInspGroup and
 * GetProceingAndFinishWorkOrdersFromInspGroup share that narrowing through QueryWorkOrders, then
 * page the result and eager-load view properties. WorkOrderCriteria.Fetch sends criteria queries
 * into the first GetWorkOrders overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ZENNOTIA.BaseData.Common;
using CYVIVO.Core.ApiModels;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.QMS.WorkOrders
{
    /// <summary>
    /// 控制器
    /// </summary>
    public class WorkOrderController :  DomainController
    {
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>EntityList&lt;WorkOrder&gt;.</returns>
        public virtual EntityList<WorkOrder> GetWorkOrders(WorkOrderCriteria criteria)
        {
            // Every filter below is added to this one queryer, so the conditions combine with AND
            // before the query runs in ToList.
            IEntityQueryer<WorkOrder> entityQueryer = Query<WorkOrder>();
            if (criteria.No.IsNotEmpty())
                entityQueryer.Where(p => p.No.Contains(criteria.No));
            if (criteria.Item.IsNotEmpty())
            {
                // The product join is added only when an item code is given; the code matches as a
                // substring, so "A1" matches "XA12".
                entityQueryer.Join<CYVIVO.Core.Items.Item>((wo, item) => wo.ProductId == item.Id);
                entityQueryer.Where<CYVIVO.Core.Items.Item>((p,item) => item.Code.Contains(criteria.Item));
            }
            // Both range ends must be set or the date filter is skipped. Both ends are inclusive,
            // and both are compared with PlanBeginDate.
            if (criteria.PlanBeginDate.BeginValue.HasValue && criteria.PlanBeginDate.EndValue.HasValue)
                entityQueryer.Where(p => p.PlanBeginDate >= criteria.PlanBeginDate.BeginValue && p.PlanBeginDate <= criteria.PlanBeginDate.EndValue);

            // This overload always restricts to incoming inspection; the type is fixed here and is
            // not read from the criteria.
            var inspType = InspectionType.IncomeInspection;
            // The current user's group memberships decide whether the group restriction applies;
            // with none (null or empty), the list is not restricted by group.
            var groupUsers = Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
            if (groupUsers?.Count > 0)
            {
                var groups = groupUsers.Select(f => f.InspectionGroup).Where(f => inspType == f.InspectionType);
                // A user who has groups, but none of the incoming-inspection type, gets a
                // validation error rather than an empty list.
                if (groups != null && groups.Count() == 0) throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));

                // The joins go from work order to product, item category relation, category,
                // group-category link, inspection group and group user, and keep only rows where
                // the group user is the current identity and the group has the required type.
                entityQueryer
                        .Join<CYVIVO.Items.Item>((wo, item) => wo.ProductId == item.Id)
                            .Join<CYVIVO.Items.Item, ItemCategoryRelation>((item, icRelation) => item.Id == icRelation.ItemId)
                            .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                            .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                            .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                            .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
                    .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && inspType == group.InspectionType);
            }

            // Runs the query with the criteria's paging and eager-loads view properties for
            // display.
            return entityQueryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 分页查询工单
        /// </summary>
        public virtual EntityList<WorkOrder> GetWorkOrders(PagingInfo pagingInfo, string keyword)
        {
            IEntityQueryer<WorkOrder> entityQueryer = Query<WorkOrder>();
            // A null or empty keyword adds no text filter; otherwise it matches number, product
            // code, workshop name or resource name as a substring.
            if (!keyword.IsNullOrEmpty())
                entityQueryer.Where(p => p.No.Contains(keyword) || p.Product.Code.Contains(keyword) || p.WorkShop.Name.Contains(keyword) || p.Resource.Name.Contains(keyword));

            //排除已经终止的工单
            entityQueryer.Where(p => p.State != WorkOrderState.Terminated);
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual WorkOrder GetWorkOrder(string no)
        {
            // Returns null when no work order has exactly this number; this is an equality match,
            // unlike the substring matching in the list queries.
            return Query<WorkOrder>().Where(p => p.No == no).FirstOrDefault();
        }

        public virtual Dictionary<double, string> GetAllWorkOrder()
        {
            // A page size of Int32.MaxValue - 1 on page 1 puts every work order on one page, so
            // the dictionary covers the whole table, keyed by Id.
            var entityList = Query<WorkOrder>().ToList(new PagingInfo { PageSize = Int32.MaxValue - 1, PageNumber = 1 });
            return entityList.ToDictionary(p => p.Id, p => p.No);
        }

        /// <summary>
        /// 获取工单编码对应字典
        /// </summary>
        public virtual Dictionary<double, string> GetWorkOrderNosByIds(List<double> ids)
        {
            // The id list becomes an Id-contains predicate, and only Id and No are projected, so
            // ids with no work order are absent from the result.
            var list = Query<WorkOrder>().Where(ids.CreateContainsExpression<WorkOrder>("x","Id")).Select(p => new { Id=p.Id, Value=p.No}).ToList<BaseDataStringInfo>();
            return list.ToDictionary(p => p.Id, p => p.Value);
        }

        /// <summary>
        /// 获取工单编码&型号对应字典
        /// </summary>
        public virtual Dictionary<double, BaseDataStringInfo> GetWorkOrdersByIds(List<double> ids)
        {
            // Same lookup as GetWorkOrderNosByIds, but Value2 also carries SilkName, and the whole
            // projected record is the dictionary value.
            var list = Query<WorkOrder>().Where(ids.CreateContainsExpression<WorkOrder>("x","Id")).Select(p => new { Id=p.Id, Value=p.No, Value2 = p.SilkName }).ToList<BaseDataStringInfo>();
            return list.ToDictionary(p => p.Id, p => p);
        }

        public virtual EntityList<WorkOrder> GetWorkOrdersFromInspGroup(PagingInfo pagingInfo, string keyword, InspectionType? inspType)
        {
            // Paging applies after QueryWorkOrders has added the group, state and keyword filters.
            IEntityQueryer<WorkOrder> entityQueryer = QueryWorkOrders(keyword, inspType);
            
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<WorkOrder> GetProceingAndFinishWorkOrdersFromInspGroup(PagingInfo pagingInfo, string keyword, InspectionType? inspType)
        {
            IEntityQueryer<WorkOrder> entityQueryer = QueryWorkOrders(keyword, inspType);
            // This is added on top of the non-terminated filter from QueryWorkOrders, so only
            // started or finished orders remain.
            entityQueryer.Where(p => p.State == WorkOrderState.Finished || p.State == WorkOrderState.Started);
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        private IEntityQueryer<WorkOrder> QueryWorkOrders(string keyword, InspectionType? inspType)
        {
            //未终止
            IEntityQueryer<WorkOrder> entityQueryer = Query<WorkOrder>();
            // Without an inspection type the group restriction is skipped, and any non-terminated
            // work order can match.
            if (inspType.HasValue)
            {
                var groupUsers = Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
                // Same rule as the criteria overload: no memberships means no group filter, and
                // memberships without the requested type raise a validation error.
                if (groupUsers?.Count > 0)
                {
                    var groups = groupUsers.Select(f => f.InspectionGroup).Where(f => inspType == f.InspectionType);
                    if (groups != null && groups.Count() == 0) throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));

                    entityQueryer
                            .Join<CYVIVO.Items.Item>((wo, item) => wo.ProductId == item.Id)
                                .Join<CYVIVO.Items.Item, ItemCategoryRelation>((item, icRelation) => item.Id == icRelation.ItemId)
                                .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                                .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                                .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                                .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
                        .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && inspType == group.InspectionType);
                }
            }
            // Terminated orders are excluded whether or not the inspection-type filter ran.
            entityQueryer.Where(p => p.State != WorkOrderState.Terminated);
            if (!keyword.IsNullOrEmpty())
                entityQueryer.Where(p => p.No.Contains(keyword) || p.Product.Code.Contains(keyword) || p.WorkShop.Name.Contains(keyword) || p.Resource.Name.Contains(keyword));
            return entityQueryer;
        }
    }
}
