/*
 * Builds the capacity quota queries for the criteria screen, the factory-filtered list and the
 * exact-key lookup that CapacityQuotaNotDuplicate uses. In the two list queries, a set factory,
 * resource group, customer or item filter also keeps rows where that field is null, so quotas with
 * a blank dimension still appear. Process tech and the exact-key lookup have no such null
 * fallback.
 */
using System.Collections.Generic;
using System.Linq;

using CYVIVO;
using CYVIVO.Domain;

namespace CYVIVO.APS.AdvancePlan.CapacityQuotas
{
    public class CapacityQuotaController : DomainController
    {
        /// <summary>
        /// A filter is added only for a criteria field that is set, and paging comes from
        /// criteria.PagingInfo. For example, FactoryId 5 keeps rows whose FactoryId is 5 or null.
        /// </summary>
        public virtual EntityList GetCapacityQuotaList(CapacityQuotaCriteria criteria)
        {

            IEntityQueryer<CapacityQuota> cql = this.Query<CapacityQuota>();

            if (criteria.FactoryId != null)
            {
                cql.Where(p => p.FactoryId == criteria.FactoryId || p.FactoryId == null);
            }

            // Process tech is matched exactly, with no branch for rows whose process tech is null.
            if (criteria.ProcessTechId != null)
            {
                cql.Where(p => p.ProcessTechId == criteria.ProcessTechId);
            }

            if (criteria.ResourceGroupId != null)
            {
                cql.Where(p => p.ResourceGroupId == criteria.ResourceGroupId || p.ResourceGroupId == null);
            }

            if (criteria.CustomerId != null)
            {
                cql.Where(p => p.CustomerId == criteria.CustomerId || p.CustomerId == null);
            }

            if (criteria.ItemId != null)
            {
                cql.Where(p => p.ItemId == criteria.ItemId || p.ItemId == null);
            }
            var s = cql.ToList(criteria.PagingInfo);
            return s;
        }
        /// <summary>
        /// A null or empty list adds no filter, so every quota is returned.
        /// </summary>
        public virtual EntityList<CapacityQuota> GetCapacityQuotaList(List<double> factoryIds)
        {
            IEntityQueryer<CapacityQuota> query = this.Query<CapacityQuota>();
            if (factoryIds != null&&factoryIds.Count>0)
            {
                // The ids are cast to double? so that Contains compares them with the nullable
                // FactoryId. For example, [1, 2] keeps rows whose factory is 1, 2 or null.
                var faIds = factoryIds.Select(p => (double?)p).ToList();
                query = query.Where(p => faIds.Contains( p.FactoryId) || p.FactoryId==null);
            }
            return query.ToList();
        }

        /// <summary>
        /// 匹配产能额度
        /// </summary>
        /// <param name="factoryId"></param>
        /// <param name="proTechId"></param>
        /// <param name="ResourceGroupId"></param>
        /// <param name="CustomerId"></param>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public virtual CapacityQuota GetCapacityQuota(double? factoryId,double proTechId,double? ResourceGroupId,double? CustomerId,double? ItemId)
        {
            // All five fields are compared with == and there are no null-wildcard branches, so the
            // lookup targets the one combination given. It returns the first match or null.
            return this.Query<CapacityQuota>().Where(p => p.FactoryId == factoryId && p.ProcessTechId == proTechId && p.CustomerId == CustomerId && p.ItemId == ItemId&&p.ResourceGroupId==ResourceGroupId).FirstOrDefault();
        }
    }
}
