/*
 * Builds the queries that return carton packing specifications: a criteria-driven search with
 * optional substring filters, a keyword search over a left-joined item, a lookup by code, and a
 * keyword search over code, item name and item specification. Every method asks for view
 * properties to be loaded eagerly, which is what fills the item-derived fields on
 * CartonPackSpecification.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;
using CYVIVO.Items;

namespace CYVIVO.WMS.Shipment.ShippingBoxs
{
    /// <summary>
    /// Methods are virtual, so a subclass resolved from the container can override them.
    /// </summary>
    public class ShippingBoxController : DomainController
    {
        /// <summary>
        /// 查询纸箱装箱信息
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CartonPackSpecification> SearchCartonDatas(CartonPackSpecificationCriteria criteria)
        {
            // Where is called without reassigning, so the queryer collects conditions in place.
            // Each condition below is added only when its criteria field is non-empty.
            IEntityQueryer<CartonPackSpecification> query = this.Query<CartonPackSpecification>();
            //物料编码
            if (criteria.ItemCode.IsNotEmpty())
                query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            //物料名称
            if (criteria.ItemName.IsNotEmpty())
                query.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.SpecificationModel.IsNotEmpty())
                query.Where(p => p.Item.SpecificationModel.Contains(criteria.SpecificationModel));

            // Ordering from the criteria's OrderInfoList is applied before paging, so each page is
            // cut from the sorted set.
            query.OrderBy(criteria.OrderInfoList);
            var result = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 获取纸箱装箱规格
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<CartonPackSpecification> GetCartonPackSpecifications(PagingInfo pagingInfo, string keyword)
        {
            var query = this.Query<CartonPackSpecification>()
                            .LeftJoin<Item>((a, b) => a.ItemId == b.Id);
            // A null or empty keyword skips the filter and returns an unfiltered page of the join.
            // Otherwise the keyword, wrapped in percent signs, is tested against the joined item's
            // Code or Name.
            if (!keyword.IsNullOrEmpty())
                query.Where<Item>((a, b) => b.Code.Contains("%" + keyword + "%") || b.Name.Contains("%" + keyword + "%"));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据编码获取纸箱装箱规格
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual CartonPackSpecification GetCartonPackSpecification(string code)
        {
            // Returns the first specification whose Code equals the argument, or null when none
            // matches. The duplicate rule in CartonPackSpecificationConfig checks ItemId, not
            // Code, so with repeated codes the first row found is returned.
            return this.Query<CartonPackSpecification>()
                        .Where(p => p.Code == code)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取纸箱装箱规格
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<CartonPackSpecification> GetCartonPackSpecification(
         string keyword, PagingInfo pagingInfo)
        {
            // The keyword is rewritten before the predicate is built, and the lambda captures the
            // variable, so the predicate uses the wrapped value; for example, "C10" becomes
            // "%C10%".
            if (keyword.IsNotEmpty()) keyword = "%" + keyword + "%";
            Expression<Func<CartonPackSpecification, bool>> likePredicate = p => p.Code.Contains(keyword)
            || p.Item.Name.Contains(keyword)
            || p.Item.SpecificationModel.Contains(keyword);

             // WhereIf adds the predicate only when the keyword is non-empty. Otherwise the page
             // holds all specifications.
             return this.Query<CartonPackSpecification>().WhereIf(keyword.IsNotEmpty(), likePredicate)
                        .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
