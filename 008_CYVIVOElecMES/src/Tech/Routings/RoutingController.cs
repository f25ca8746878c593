/*
 * Query helpers for routings and versions, plus a counter update on a version that clamps the
 * total at zero before handing the version to RF.Save.
 */
using System;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Tech.Routings
{
    /// <summary>
    /// 工艺路线控制器
    /// </summary>
    public class RoutingController : DomainController
    {
        /// <summary>
        /// 按名称取工艺路线，没有时返回 null
        /// </summary>
        public virtual Routing GetRoutingByName(string name)
        {
            // With duplicate names, which routing is returned depends on the query's row order.
            return Query<Routing>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 取工艺路线下指定名称的版本，没有时返回 null
        /// </summary>
        public virtual RoutingVersion GetRoutingVersion(double routingId, string version)
        {
            return Query<RoutingVersion>().Where(p => p.RoutingId == routingId && p.Name == version).FirstOrDefault();
        }

        /// <summary>
        /// 取适用于产品族分类的工艺路线版本；分类为空时取未指定产品族分类的版本
        /// </summary>
        public virtual EntityList<RoutingVersion> GetRoutingVersionsByProductFamilyCategory(double? categoryId, PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions)
        {
            // Paging and eager loading options pass straight through to ToList.
            return Query<RoutingVersion>().Where(p => p.ProductFamilyCategoryId == categoryId).ToList(pagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 版本的引用次数加上 times（负数为减少），不会小于 0
        /// </summary>
        public virtual void UpdateVersionRefTimes(double versionId, int times)
        {
            var version = Query<RoutingVersion>().Where(p => p.Id == versionId).FirstOrDefault();
            // A missing version is ignored silently, with no error and nothing saved.
            if (version == null) return;
            // Example: RefTimes 2 and times -5 give Max(0, -3) = 0; times 3 gives 5.
            version.RefTimes = Math.Max(0, version.RefTimes + times);
            RF.Save(version);
        }
    }
}
