/*
 * Serves read-only cost center queries. It offers single lookups by code, by name or by either,
 * list lookups by codes or ids, and paged keyword searches limited by State. Every query loads
 * view properties eagerly. The single lookups return null when nothing matches.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ZENNOTIA.BaseData.CostCenters
{
    /// <summary>
    /// Controller: CostCenterController
    /// </summary>
    public class CostCenterController : DomainController
    {
        /// <summary>
        /// Runs the same query as GeCostCenterFromName.
        /// </summary>
        public virtual CostCenter GetCostCenterFromName(string name)
        {
           var first= this.Query<CostCenter>().Where(p=>p.Name==name).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return first;
        }

        public virtual CostCenter GeCostCenterFromCode(string code)
        {
           var first= this.Query<CostCenter>().Where(p => p.Code == code).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return first;
        }

        public virtual CostCenter GeCostCenterFromName(string name)
        {
            var first = this.Query<CostCenter>().Where(p => p.Name == name).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return first;
        }

        public virtual CostCenter GetCostCenter(string str)
        {
            // Accepts either a code or a name. If one center's code equals another center's name,
            // either one may come back first.
            var request = this.Query<CostCenter>().Where(p => p.Code == str||p.Name==str).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return request;
        }

        public virtual EntityList<CostCenter> GetCostCenter(string keyword, PagingInfo pagingInfo)
        {

            // Searches only Valid centers and always applies the keyword filter, unlike
            // GetCostCenterInfo.
            var first = this.Query<CostCenter>()
                           .Where(p => p.State == Domain.State.Valid&&
                           (  p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" +keyword  + "%"))).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return first;
        }

        public virtual EntityList<CostCenter> GetCostCenters(List<string> codes)
        {
            // Count runs the query once to test for matches. With no match, for example an empty
            // codes list, an empty list is returned at once. Otherwise ToList runs the query again
            // with view properties loaded.
            var costCenters = this.Query<CostCenter>().Where(p => codes.Contains(p.Code));
            if (costCenters.Count() == 0)
            {
                return new EntityList<CostCenter>();
            }
            return costCenters.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<CostCenter> GetCostCentersById(List<double> ids)
        {
            // Same two-step shape as GetCostCenters, keyed on Id, which is compared as a double.
            var costCenters = this.Query<CostCenter>().Where(p => ids.Contains(p.Id));
            if (costCenters.Count() == 0)
            {
                return new EntityList<CostCenter>();
            }
            return costCenters.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取mes 成本中心
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CostCenter> GetCostCenterInfo(string keyword, PagingInfo paging)
        {
            // Filters on State's integer value 1. The keyword filter is applied only when
            // keyword.IsNotEmpty() is true, so an empty keyword pages through every such center.
            var results = this.Query<CostCenter>().Where(p => (int)p.State == 1)
           .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"))
                 .ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
            return results;
        }

    }
}
