/*
 * Queries and maintains resource groups and their detail rows, which link a group to production
 * resources. Most methods start from Query<T>(), add a Where filter only for arguments that are
 * present (and, for ids, positive), then return the result with ToList or FirstOrDefault.
 * ResourceGroupCriteria is a query entity: its Fetch resolves this controller from
 * AppRuntime.Service and passes itself to QueryResourceGroupList. SetResourceGroupDetail appends
 * only resources the group does not yet list. HasResource backs ResourceGroupDetailDuplicateRule's
 * check that a resource is not already in another group.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common.ResourceGroups
{
    public class ResourceGroupController : DomainController
    {
        /// <summary>
        /// 获取资源组列表
        /// </summary>
        /// <param name="factoryId">工厂Id</param>
        /// <param name="precessTechTypeID">工艺类型Id</param>
        /// <param name="pagingInfo">分页对象</param>
        /// <param name="keyword">按编码和名称搜索的关键词</param>
        /// <returns>资源组列表</returns>
        public virtual EntityList<ResourceGroup> GetResourceGroup(double? factoryId, double? precessTechTypeID, PagingInfo pagingInfo, string keyword)
        {
            //1,请求查询数据
            IEntityQueryer<ResourceGroup> query = Query<ResourceGroup>();
            // A null, zero or negative factoryId adds no factory filter, so passing 0 returns
            // groups from every factory.
            if (factoryId != null && factoryId > 0)
            {
                query.Where(p => p.EnterpriseId == factoryId);
            }

            // The process tech type filter follows the same rule: null or ≤ 0 means all types.
            if (precessTechTypeID != null && precessTechTypeID > 0)
            {
                query.Where(p => p.ProcessTechTypeId == precessTechTypeID);
            }

            // The keyword is matched as a substring of either Code or Name, so "A1" finds a group
            // coded "XA12" as well as one named "A1 line".
            if (!keyword.IsNullOrEmpty())
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            // pagingInfo is handed to ToList, which decides which page of the filtered groups
            // comes back.
            var result = query.ToList(pagingInfo);
            return result;
        }

        /// <summary>
        /// 根据名称或编码获取资源组详情
        /// </summary>
        /// <param name="context">编码或名称</param>
        /// <returns></returns>
        public virtual ResourceGroup GetResourceGroup(string context)
        {
            //1,请求查询数据
            IEntityQueryer<ResourceGroup> query = Query<ResourceGroup>().Where(p => p.Name == context || p.Code == context);

            // Name and Code must equal context exactly. If no group matches, the result is null.
            // If several match, the first row the query yields is returned.
            var result = query.FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 获取所有资源组明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ResourceGroupDetailViewModel> GetResourceGroupDetailViewModels()
        {
            // Loads every row of the detail view model, with no filter or paging.
            return Query<ResourceGroupDetailViewModel>().ToList();
        }

        /// <summary>
        /// 根据资源组查询条件查询资源组列表
        /// </summary>
        /// <param name="resourceGroupCriteria">资源组查询条件</param>
        /// <returns></returns>
        public virtual EntityList QueryResourceGroupList(ResourceGroupCriteria resourceGroupCriteria)
        {
            //1,请求查询数据
            IEntityQueryer<ResourceGroup> query = Query<ResourceGroup>();
            //资源组编码
            if (!resourceGroupCriteria.Code.IsNullOrEmpty())
            {
                // Code and Name filters are both substring matches. When both are set, a group
                // must satisfy both.
                query.Where(p => p.Code.Contains(resourceGroupCriteria.Code));
            }

            //资源组名称
            if (!resourceGroupCriteria.Name.IsNullOrEmpty())
            {
                query.Where(p => p.Name.Contains(resourceGroupCriteria.Name));
            }

            // The criteria's own PagingInfo selects the page, and the eager-load options ask for
            // view properties to be loaded with the rows.
            return query.ToList(resourceGroupCriteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Works like GetResourceGroup(string), but can be limited to one factory. A null or
        /// non-positive factoryId searches all factories, and the method returns null when nothing
        /// matches.
        /// </summary>
        public virtual ResourceGroup GetResourceGroupInfos(double? factoryId, string context)
        {
            //1,请求查询数据
            var query = Query<ResourceGroup>();
            if (factoryId.HasValue && factoryId.Value > 0)
            {
                query.Where(p => p.EnterpriseId == factoryId.Value);
            }

            return query.Where(p => p.Code == context || p.Name == context).FirstOrDefault();
        }

        /// <summary>
        /// 获取资源组列表
        /// </summary>
        /// <param name="factoryIds"></param>
        /// <param name="pageInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<ResourceGroup> GetResourceGroupList(List<double> factoryIds, PagingInfo pageInfo, string keyword)
        {
            //1,请求查询数据
            IEntityQueryer<ResourceGroup> query = Query<ResourceGroup>();
            //工厂
            if (factoryIds != null && factoryIds.Count > 0)
            {
                // Builds an expression on a parameter named "x" that tests whether EnterpriseId is
                // in factoryIds. A null or empty list leaves the factory unrestricted.
                var expression = ExpressionEx.CreateContainsExpression<ResourceGroup>(factoryIds, "x", "EnterpriseId");
                query = query.Where(expression);
            }

            if (!string.IsNullOrEmpty(keyword))
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            return query.ToList(pageInfo);
        }
        /// <summary>
        /// 清除资源组明细
        /// </summary>
        /// <param name="resGroupIds"></param>
        public virtual void ClearResourceGroupDetail(List<double> resGroupIds)
        {
            // SplitDataExecute is given the ids and the size 1000. Each callback receives a
            // subset, tmpIds, and deletes the detail rows whose ResourceGroupId is in it.
            resGroupIds.SplitDataExecute((tmpIds) =>
                 {
                     DB.Delete<ResourceGroupDetail>()
                       .Where(p => tmpIds.Contains(p.ResourceGroupId))
                       .Execute();
                 }, 1000);

        }
        /// <summary>
        /// 获取资源组明细
        /// </summary>
        /// <param name="resGroupId"></param>
        /// <returns></returns>
        public virtual EntityList<ResourceGroupDetail> GetResourceGroupDetail(double resGroupId)
        {
            // Returns all detail rows of one group, unpaged. SetResourceGroupDetail uses it to
            // find the resources already linked.
            return Query<ResourceGroupDetail>().Where(p => p.ResourceGroupId == resGroupId).ToList();
        }
        /// <summary>
        /// 设置资源组明细
        /// </summary>
        /// <param name="resGroupId"></param>
        /// <param name="resId"></param>
        public virtual void SetResourceGroupDetail(double resGroupId, List<double> resId)
        {
            // Nothing happens unless the group id is non-negative and at least one resource id is
            // given. A group id of 0 still passes this check.
            if (resGroupId >= 0
               && resId != null && resId.Count > 0)
            {
                // Existing rows are loaded first so that resources already in the group are not
                // added a second time.
                var detailList = GetResourceGroupDetail(resGroupId);//已有资源明细
                // Example: the group already holds {5, 7} and resId is {7, 9, 9}. 7 is dropped and
                // addResId becomes {9, 9}, because repeats inside resId itself are not filtered.
                List<double> addResId = resId.Where(p => !detailList.Any(q => q.WipResourceId == p)).ToList();//要追加到资源组的生产资源

                //更新资源组明细
                detailList.AddRange(addResId.Select(p => new ResourceGroupDetail
                {
                    ResourceGroupId = resGroupId,
                    WipResourceId = p,
                }).ToList());

                // Only appends rows. Resources already in the group but absent from resId stay in
                // it.
                detailList.Save();
            }
        }
        /// <summary>
        /// 获取资源组工艺类型
        /// </summary>
        /// <param name="resGroupId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechType> GetResGroupTechTypeList(double? resGroupId)
        {
            var query = Query<ProcessTechType>();
            // Without a positive resGroupId, every process tech type is returned. With one, the
            // join keeps only the type referenced by that group's ProcessTechTypeId.
            if (resGroupId.HasValue && resGroupId.Value > 0)
            {
                query.Join<ResourceGroup>((a, b) => a.Id == b.ProcessTechTypeId).Where<ResourceGroup>((a, b) => b.Id == resGroupId);
            }
            return query.ToList();
        }
        /// <summary>
        /// 获取资源组的工艺列表
        /// </summary>
        /// <param name="resGroupId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTech> GetResGroupTechList(double? resGroupId)
        {
            var query = Query<ProcessTech>();
            if (resGroupId.HasValue && resGroupId.Value > 0)
            {
                // Keeps the process techs whose type equals the type of the given group. A null or
                // non-positive id returns all process techs.
                query.Join<ResourceGroup>((a, b) => a.ProcessTechTypeId == b.ProcessTechTypeId).Where<ResourceGroup>((a, b) => b.Id == resGroupId);
            }
            // No PagingInfo is passed, and view properties are eager-loaded.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ResourceGroupDetail> GetResourceGroupDetailList(List<double> resGroupId)
        {
            var query = Query<ResourceGroupDetail>();
            // A null or empty id list applies no filter, so every detail row of every group is
            // returned.
            if (resGroupId != null && resGroupId.Count > 0)
            {
                query.Where(p => resGroupId.Contains(p.ResourceGroupId));
            }
            return query.ToList();
        }
        /// <summary>
        /// 判断资源是否已设置归属
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="resourceGroupId">排除资源组</param>
        /// <returns></returns>
        public virtual bool HasResource(double resId, double? resourceGroupId)
        {
            var query = Query<ResourceGroupDetail>().Where(p => p.WipResourceId == resId);

            // When a group id is given, rows of that group are ignored. Example: resource 9 sits
            // only in group 3. HasResource(9, 3) is false, but HasResource(9, null) is true.
            if (resourceGroupId != null)
            {
                query.Where(p => p.ResourceGroupId != resourceGroupId.Value);
            }

            // True as soon as any other detail row references the resource.
            return query.Count() > 0;
        }
    }

    /// <summary>
    /// 资源组查询条件
    /// </summary>
    [QueryEntity]
    [Label("产能额度规则查询")]
    [Serializable]
    public class ResourceGroupCriteria : Criteria
    {
        /// <summary>
        /// Code is matched by substring in QueryResourceGroupList. An empty or null value applies
        /// no filter.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ResourceGroupCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }


        /// <summary>
        /// Name is filtered by substring in QueryResourceGroupList.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ResourceGroupCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Delegates to the controller resolved from the service container, so paging and filtering
        /// follow QueryResourceGroupList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ResourceGroupController>().QueryResourceGroupList(this);
        }
    }

}
