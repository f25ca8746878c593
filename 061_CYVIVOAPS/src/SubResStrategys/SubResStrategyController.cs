/*
 * Query service for sub-resource strategies and their details. GetSubResStrategy backs the
 * criteria-driven search. The other methods look strategies up by code or id, list one strategy's
 * details, or follow a sub-resource through details, strategies and regulations to the production
 * resources it serves.
 */
using System.Collections.Generic;
using System.Linq;

using CYVIVO.APS.SubResources;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Data;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 副资源策略服务控制器
    /// </summary>
    public class SubResStrategyController : DomainController
    {
        /// <summary>
        /// 按查询条件获取副资源策略：编码、名称，及明细中包含的副资源
        /// </summary>
        public virtual EntityList<SubResStrategy> GetSubResStrategy(SubResStrategyCriteria criteria)
        {
            var query = this.Query<SubResStrategy>();
            // Each filter is added only when its criterion is set. Code and Name match as
            // substrings, so "A1" finds "XA12".
            if (!string.IsNullOrEmpty(criteria.Code))
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name))
                query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.SubResourceId.HasValue)
            {
                var subResourceId = criteria.SubResourceId.Value;
                // Details are read into memory to collect distinct parent strategy ids. If no
                // detail uses the sub-resource, the list is empty and no strategy passes the
                // Contains filter.
                var strategyIds = this.Query<SubResStrategyDtl>().Where(p => p.SubResourceId == subResourceId)
                    .ToList().Select(p => p.SubResStrategyId).Distinct().ToList();
                query.Where(p => strategyIds.Contains(p.Id));
            }
            // Ordering is applied only for a non-empty sort list, and the criteria's paging is
            // applied when the list is fetched.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo);
        }

        /// <summary>
        /// 通过编码查询副资源策略
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual SubResStrategy GetSubResStrategyByCode(string code)
        {
            // Returns null when no strategy has exactly this code.
            return this.Query<SubResStrategy>().Where(x => x.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 通过ID查询副资源策略
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual SubResStrategy GetSubResStrategyById(double id)
        {
            return this.Query<SubResStrategy>().Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// 通过副资源策略获取策略明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual EntityList<SubResStrategyDtl> GetSubResStrategyDtlByStrategy(double id)
        {
            var subResStrategyDtls = this.Query<SubResStrategyDtl>().Where(x => x.SubResStrategyId == id).ToList();
            return subResStrategyDtls;
        }

        /// <summary>
        /// 通过副资源（一个策略明细中的副资源）得到所有的生产资源
        /// </summary>
        /// <param name="subResId">副资源Id</param>
        /// <returns></returns>
        public virtual List<double> GetWipResourceIdsBySubResId(double subResId)
        {
            // Joins detail to strategy to regulation, keeps regulations with a production resource
            // and details for this sub-resource, then removes duplicates in memory. For example,
            // if sub-resource 7 is used in strategies whose regulations point to resources 10, 11
            // and 10, the result is [10, 11].
            var wipResIds = this.Query<SubResStrategyDtl>().Join<SubResStrategy>((dtl,st)=> dtl.SubResStrategyId == st.Id).
                                                Join<SubResStrategy, SubResRegulation>((st,re)=>st.Id == re.SubResStrategyId).Where<SubResRegulation>((dtl,re)=>re.WipResourceId != null).
                                                Where(p => p.SubResourceId == subResId).Select<SubResRegulation>((dtl, re) => (double)re.WipResourceId).ToList<double>().Distinct().ToList();
            return wipResIds;
        }
    }

}
