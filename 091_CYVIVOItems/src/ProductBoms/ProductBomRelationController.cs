/*
 * Expands whole BOM trees for the given products and returns every relation loaded at any level,
 * optionally filtered by child item type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Items.ProductBoms
{
    /// <summary>
    /// 产品BOM父子关系控制器
    /// </summary>
    public class ProductBomRelationController : DomainController
    {
        /// <summary>
        /// 逐层展开产品的BOM，取子件类型在 childTypes 中的全部下级子件关系（childTypes 为空时不限类型）
        /// </summary>
        /// <param name="productIds">产品Id</param>
        /// <param name="childTypes">子件类型</param>
        public virtual List<ProductBomRelationViewModel> GetChildProductBomList(List<double> productIds, List<ItemType> childTypes)
        {
            if (productIds == null || productIds.Count == 0) return new List<ProductBomRelationViewModel>();
            var pool = new ProductBomPool();
            // The empty source list makes LoadData expand items from any source, and because no
            // property pool is passed, property groups are left exactly as parsed.
            pool.LoadData(productIds, new List<ItemSourceType>());
            var types = childTypes ?? new List<ItemType>();
            // A relation whose child item was not found has no ChildType, so it is dropped unless
            // the type list is empty.
            return pool.DicBomIdDetailList.Values.SelectMany(p => p.Item2)
                .Where(p => types.Count == 0 || (p.ChildType.HasValue && types.Contains(p.ChildType.Value)))
                .ToList();
        }
    }
}
