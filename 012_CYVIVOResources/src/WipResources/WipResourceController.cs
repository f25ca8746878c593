/*
 * Reads production resources (WipResource) in several forms: single resources by id, code or name,
 * full or paged lists, lists limited to resources an employee is linked to through
 * EmployeeResource, and resource-to-calendar-scheme pairs. It also switches resources between the
 * Enabled and Unavailable states. Paged and keyword queries sort by Code, filter Code or Name by
 * substring when the keyword is not blank, and request view properties. The plain single lookups
 * do not request view properties. Enable and disable both go through SetState, which changes only
 * resources not already in the target state and saves them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Resources.WipResources
{
    /// <summary>
    /// 生产资源的查询与启用、禁用
    /// </summary>
    public class WipResourceController : DomainController
    {
        #region 单个资源
        /// <summary>
        /// 按Id取资源
        /// </summary>
        public virtual WipResource GetWipResourceById(double id)
        {
            return Query<WipResource>().Where(p => p.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// 按Id和来源类型取资源
        /// </summary>
        public virtual WipResource GetWipResource(double id, SyncSourceType sourceType)
        {
            // Null is returned when the id exists but its SourceType differs, the same result as
            // when the id is missing.
            return Query<WipResource>().Where(p => p.Id == id && p.SourceType == sourceType).FirstOrDefault();
        }

        /// <summary>
        /// 按编码取资源
        /// </summary>
        public virtual WipResource GetWipResourceByCode(string code)
        {
            // A null or empty code returns null without a query. Code is NotDuplicate on the
            // entity, so at most one match is expected.
            if (string.IsNullOrEmpty(code)) return null;
            return Query<WipResource>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按名称取资源
        /// </summary>
        public virtual WipResource GetWipResourceByName(string name)
        {
            // Name has no NotDuplicate attribute, and no ordering is applied here, so when names
            // repeat, which row FirstOrDefault returns is not fixed.
            if (string.IsNullOrEmpty(name)) return null;
            return Query<WipResource>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 按编码取排程资源（含视图属性）
        /// </summary>
        public virtual WipResource GetScheResourceByResCode(string code)
        {
            // Same filter as GetWipResourceByCode, but it also requests view properties such as
            // WorkShopName.
            if (string.IsNullOrEmpty(code)) return null;
            return Query<WipResource>().Where(p => p.Code == code).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region 资源列表
        /// <summary>
        /// 所有资源
        /// </summary>
        public virtual EntityList<WipResource> GetWipResources()
        {
            // Loads every resource sorted by Code, with no paging and no view properties.
            return Query<WipResource>().OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 按关键字（编码或名称包含）分页查询资源
        /// </summary>
        public virtual EntityList<WipResource> GetWipResources(PagingInfo pagingInfo, string keyword)
        {
            var query = Query<WipResource>();
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 员工有权限的资源（员工资源关系）
        /// </summary>
        public virtual EntityList<WipResource> GetWipResources(double employeeId)
        {
            // Exists keeps the resources that have an EmployeeResource row for this employee.
            // Unlike the paged overload below, no view properties are requested.
            return Query<WipResource>()
                .Exists<EmployeeResource>((r, q) => q.Where(er => er.ResourceId == r.Id && er.EmployeeId == employeeId))
                .OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 员工有权限的资源，按关键字（编码或名称包含）分页
        /// </summary>
        public virtual EntityList<WipResource> GetWipResources(double employeeId, PagingInfo pagingInfo, string keyword)
        {
            var query = Query<WipResource>()
                .Exists<EmployeeResource>((r, q) => q.Where(er => er.ResourceId == r.Id && er.EmployeeId == employeeId));
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 指定状态与来源的资源（列表为空时不按它过滤），按关键字（编码或名称包含）分页
        /// </summary>
        public virtual EntityList<WipResource> GetWipResources(List<ResourceState> states, List<SyncSourceType> sourceTypes, PagingInfo pagingInfo, string keyword)
        {
            var query = Query<WipResource>();
            // Each filter applies only when its list has items, so a null or empty list leaves
            // that dimension open. Example: states [Enabled] with sourceTypes null returns the
            // enabled resources of any source.
            if (states != null && states.Count > 0) query = query.Where(p => states.Contains(p.ResourceState));
            if (sourceTypes != null && sourceTypes.Count > 0) query = query.Where(p => sourceTypes.Contains(p.SourceType));
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 当前登录员工有权限的资源，按关键字（编码或名称包含）分页
        /// </summary>
        public virtual EntityList<WipResource> GetEmployeeWipResources(PagingInfo pagingInfo, string keyword)
        {
            // The employee comes from AppRuntime.IdentityId rather than a parameter. Otherwise the
            // query matches GetWipResources(employeeId, pagingInfo, keyword).
            var employeeId = AppRuntime.IdentityId;
            var query = Query<WipResource>()
                .Exists<EmployeeResource>((r, q) => q.Where(er => er.ResourceId == r.Id && er.EmployeeId == employeeId));
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按一组Id取资源
        /// </summary>
        public virtual EntityList<WipResource> GetResourceList(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<WipResource>();
            // The result is not sorted here. Repeated ids are removed first.
            return EntityQueryerExtension.SplitContains<WipResource, double>(ids.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<WipResource>().Where(p => list.Contains(p.Id)).ToList(); });
        }

        /// <summary>
        /// 一组Id中可用的资源
        /// </summary>
        public virtual EntityList<WipResource> GetEnableWipResourceList(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<WipResource>();
            // Ids of resources that are not Enabled drop out without notice, so the result can be
            // shorter than the distinct id list.
            return EntityQueryerExtension.SplitContains<WipResource, double>(ids.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<WipResource>().Where(p => list.Contains(p.Id) && p.ResourceState == ResourceState.Enabled).ToList(); });
        }

        /// <summary>
        /// 制程类型下可用的资源，按关键字（编码或名称包含）过滤
        /// </summary>
        public virtual EntityList<WipResource> GetWipResourcesByProcessTechTypeId(double processTechTypeId, string keyword)
        {
            // Only Enabled resources of this type are returned. A resource with a null
            // ProcessTechTypeId never matches.
            var query = Query<WipResource>().Where(p => p.ProcessTechTypeId == processTechTypeId && p.ResourceState == ResourceState.Enabled);
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 资源的日历方案（没有方案的资源不出现）；resIds 为 null 时取所有资源
        /// </summary>
        public virtual List<ResourceSchemeInfo> GetResourceSchemeInfos(List<double> resIds = null)
        {
            // When resIds is null, the filter SchemeId != null limits the load in the query
            // itself. When a list is given, GetResourceList loads those ids, and an empty list
            // returns no rows.
            EntityList<WipResource> resources = resIds == null
                ? Query<WipResource>().Where(p => p.SchemeId != null).ToList()
                : GetResourceList(resIds);
            // This in-memory HasValue check covers the list path, where resources without a scheme
            // are loaded too. Example: resIds [5, 5, 7], where only resource 5 has a scheme,
            // yields one ResourceSchemeInfo for resource 5.
            return resources.Where(p => p.SchemeId.HasValue)
                .Select(p => new ResourceSchemeInfo { ResourceId = p.Id, SchemeId = p.SchemeId.Value })
                .ToList();
        }
        /// <summary>
        /// 产线选择：当前登录员工有权限的工厂下的资源，按条件的排序与分页
        /// </summary>
        public virtual EntityList GetWipResourceList(EmployeeEnterpriseSelectCriteria criteria)
        {
            var employeeId = AppRuntime.IdentityId;
            // Queries ProcessWipResourceSelect rather than WipResource. It keeps rows whose
            // FactoryId matches an EmployeeEnterprise row of the current identity.
            var query = Query<ProcessWipResourceSelect>()
                .Exists<EmployeeEnterprise>((r, q) => q.Where(ee => ee.EnterpriseId == r.FactoryId && ee.EmployeeId == employeeId));
            // The caller's OrderInfoList replaces the Code sort when it has entries. A null
            // criteria falls back to the Code sort and passes null paging info.
            if (criteria != null && criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) query = query.OrderBy(criteria.OrderInfoList);
            else query = query.OrderBy(p => p.Code);
            return query.ToList(criteria?.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region 启用、禁用
        /// <summary>
        /// 启用（enable 为真）或停用资源并保存
        /// </summary>
        public virtual void EnableWipResource(IList<WipResource> resources, bool enable)
        {
            // EnableWipResource(list, false) and DisableWipResource(list, true) both set
            // Unavailable. The two methods differ only in which flag value means which state.
            SetState(resources, enable ? ResourceState.Enabled : ResourceState.Unavailable);
        }

        /// <summary>
        /// 禁用（disable 为真）或恢复资源并保存
        /// </summary>
        public virtual void DisableWipResource(IList<WipResource> resources, bool disable)
        {
            SetState(resources, disable ? ResourceState.Unavailable : ResourceState.Enabled);
        }

        /// <summary>
        /// Changes the passed entities in place. Example: three resources with the target Enabled,
        /// one of them already Enabled. The other two change and are saved in one RF.Save call. If
        /// none change, nothing is saved, and null or empty input returns at once.
        /// </summary>
        private void SetState(IList<WipResource> resources, ResourceState state)
        {
            if (resources == null || resources.Count == 0) return;
            var list = new EntityList<WipResource>();
            foreach (var resource in resources)
            {
                if (resource.ResourceState == state) continue;
                resource.ResourceState = state;
                list.Add(resource);
            }
            if (list.Count > 0) RF.Save(list);
        }
        #endregion
    }

    /// <summary>
    /// 资源与其日历方案
    /// </summary>
    [Serializable]
    public class ResourceSchemeInfo
    {
        /// <summary>
        /// Built only by GetResourceSchemeInfos, which creates one only for resources that have a
        /// scheme, so SchemeId is always filled.
        /// </summary>
        public double ResourceId { get; set; }
        public double SchemeId { get; set; }
    }
}
