/*
 * Reads rated energy maintenance records and supplies lookup lists of production lines, units and
 * products. The criteria-based query is the one RatedEnergyMaintCriteria.Fetch calls; it adds one
 * filter per set criterion, then orders and pages. The other record queries select directly by
 * machine, product and category, and the lookups by code return the first match or null.
 */
using EnergyTypeEnum = CYVIVO.MES.Instruments.Enum.EnergyType;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;
using CYVIVO.Packages;
using CYVIVO.Security;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Items;
using CYVIVO.MES.ProductFeedRecords;

namespace CYVIVO.MES.RatedEnergyMaints
{
    public class RatedEnergyMaintController : DomainController
    {
        /// <summary>
        /// 获取额定能源维护
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<RatedEnergyMaint> GetRatedEnergyMaint(RatedEnergyMaintCriteria criteria)
        {
            var query = Query<RatedEnergyMaint>();
            // Null and zero ids both mean no filter, so a ProductId of 0 returns records for every
            // product.
            if (criteria.ProductId != null && criteria.ProductId != 0)
            {
                query.Where(m => m.ProductId == criteria.ProductId);
            }
            if (criteria.ResourceId != null && criteria.ResourceId != 0)
            {
                query.Where(m => m.WipResourceId == criteria.ResourceId);
            }
            // A null category or energy type leaves that field unfiltered.
            if(criteria.BusinessType != null)
            {
                query.Where(m => m.BusinessType == criteria.BusinessType);
            }
            if (criteria.EnergyType != null)
            {
                query.Where(m => m.EnergyType == criteria.EnergyType);
            }
            // Ordering and paging come from the criteria, and view properties are loaded eagerly
            // with the page.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<Enterprise> GetLines(PagingInfo pagingInfo, string keyword, double? pId)
        {
            // Only line-level enterprises of the current inventory organisation are offered, and
            // pId narrows them to the children of one tree node.
            var query = Query<Enterprise>().Where(p => p.Level.Type == EnterpriseType.Line && p.InvOrgId == AppRuntime.InvOrg);
            if (pId != null)
                query.Where(p => p.TreePId == pId);

            // The keyword is matched, in its fuzzy form, against either the code or the name.
            if (!keyword.IsNullOrEmpty())
                query.Where(p => p.Code.Contains(keyword.ToFuzzyQuery()) || p.Name.Contains(keyword.ToFuzzyQuery()));
            return query.Distinct().ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual Enterprise GetResourceFromCode(string code)
        {
            // Only line-level enterprises match, so a code that belongs to another level yields
            // null.
            var resource = Query<Enterprise>().Where(p => p.Code == code && p.Level.Type == EnterpriseType.Line).FirstOrDefault();
            return resource;
        }

        public virtual Unit GetUnitFromCode(string code)
        {
            var unit = Query<Unit>().Where(p => p.Code == code).FirstOrDefault();
            return unit;
        }

        public virtual RatedEnergyMaint GetRatedEnergyMaint(double resourceId,double productId, BusinessTypeEnum BusinessType, EnergyTypeEnum EnergyType)
        {
            // Product-type lookups ignore productId. With resourceId 5, the first product-type
            // record of machine 5 for that energy type is returned whatever its product, while
            // other categories must also match the product. Matches are loaded into a list before
            // the first is taken.
            if (BusinessType == BusinessTypeEnum.ProductType)
            {
                return Query<RatedEnergyMaint>()
                     .Where(p => p.WipResourceId == resourceId && p.BusinessType == BusinessType && p.EnergyType == EnergyType).ToList().FirstOrDefault();
            }
            else
            {
                return Query<RatedEnergyMaint>()
                     .Where(p => p.WipResourceId == resourceId && p.ProductId == productId && p.BusinessType == BusinessType && p.EnergyType == EnergyType).ToList().FirstOrDefault();
            }
        }
        public virtual EntityList<RatedEnergyMaint> GetRatedEnergyMaints(double resourceId, double productId, BusinessTypeEnum BusinessType)
        {
            // Returns every energy type for the given machine, product and category, unpaged,
            // since no paging info is passed.
            return Query<RatedEnergyMaint>()
                 .Where(p => p.WipResourceId == resourceId && p.ProductId == productId && p.BusinessType == BusinessType).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取产品列表
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="paging"></param>
        /// <returns></returns>
        public virtual EntityList<Item> GetProductList(string keyword, PagingInfo paging)
        {
            // WhereIf adds the code-or-name filter only when the keyword is not empty; otherwise
            // every item is paged.
            var query = Query<Item>().WhereIf(keyword.IsNotEmpty(), o => o.Code.Contains(keyword.ToFuzzyQuery()) || o.Name.Contains(keyword.ToFuzzyQuery()));
            return query.ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
        }

    }
}
