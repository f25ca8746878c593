/*
 * Reads product specifications: one product's specification together with its details, and
 * Specification entities for a list of ids.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Items
{
    /// <summary>
    /// 产品规格控制器
    /// </summary>
    public class ProductSpecificationController : DomainController
    {
        /// <summary>
        /// 取产品的规格（含明细），未维护时为 null
        /// </summary>
        public virtual ProductSpecification GetProductSpecification(double productId)
        {
            return Query<ProductSpecification>().Where(p => p.ProductId == productId)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(ProductSpecification.DetailsProperty));
        }

        /// <summary>
        /// 按Id取规格
        /// </summary>
        public virtual EntityList<Specification> GetSpecifications(List<double> specificationIds)
        {
            // A null or empty id list returns an empty list without querying.
            if (specificationIds == null || specificationIds.Count == 0) return new EntityList<Specification>();
            // SplitContains receives the query as a callback that takes a set of ids and returns
            // the matching specifications.
            return specificationIds.SplitContains(ids => Query<Specification>().Where(p => ids.Contains(p.Id)).ToList());
        }
    }
}
