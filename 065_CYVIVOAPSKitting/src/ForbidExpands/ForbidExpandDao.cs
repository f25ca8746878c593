/*
 * Reads forbid-expand rows through the base query builder in three ways. GetAllForbidExpandInfos
 * projects every row flagged as forbidden into info objects. QueryDatas builds a paged list from
 * the criteria: it adds a left join to a referenced table only when one of that table's two fields
 * is filled, plus a substring condition for each filled field. GetForbidExpandList finds rows
 * carrying the four given ids and, when an item id is given, narrows them by extension property.
 * The duplicate-check rule calls this last method through ForbidExpandService, whose
 * GetForbidExpandList takes the same arguments.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CYVIVO.APS.Kitting.ForbidExpands
{
    public class ForbidExpandDao : BaseDao<ForbidExpand>
    {
        /// <summary>
        /// 获取全部禁止展开列表
        /// </summary>
        /// <returns>获取全部禁止展开列表</returns>
        public virtual List<Models.ForbidExpandInfo> GetAllForbidExpandInfos()
        {
            // Only rows with DoForbidExpand true are kept; FactoryId is carried under the name
            // EnterpriseId, and the extension property value comes along with the property itself.
            return Query().Where(p=>p.DoForbidExpand==true).Select(p => new
            {
                EnterpriseId= p.FactoryId,
                CustomerId = p.CustomerId,
                ProductId = p.ProductId,
                ItemId = p.ItemId,
                ItemExtProp = p.ItemExtProp,
                ItemExtPropName = p.ItemExtPropName
            }).ToList<Models.ForbidExpandInfo>();
        }

        #region
        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>查询条件</returns>
        public virtual EntityList QueryDatas(ForbidExpandCriteria criteria)
        {
            // Every join and condition below is added to this one query object, so each filled
            // criteria field further restricts the same result.
            IEntityQueryer<ForbidExpand> query = this.Query();

            // 工厂代码
            // 工厂名称
            if (!criteria.FactoryCode.IsNullOrEmpty() || !criteria.FactoryName.IsNullOrEmpty())
            {
                // One join covers both factory fields; e.g. FactoryCode "F1" alone gives one join
                // and one condition that the factory Code contains "F1".
                query.LeftJoin<Resources.Enterprises.Enterprise>((x, y) => x.FactoryId == y.Id);

                if (!criteria.FactoryCode.IsNullOrEmpty())
                {
                    query.Where<Resources.Enterprises.Enterprise>((x, y) => y.Code.Contains(criteria.FactoryCode));
                }

                if (!criteria.FactoryName.IsNullOrEmpty())
                {
                    query.Where<Resources.Enterprises.Enterprise>((x, y) => y.Name.Contains(criteria.FactoryName));
                }
            }

            // 客户编码
            // 客户名称
            if (!criteria.CustomerCode.IsNullOrEmpty() || !criteria.CustomerName.IsNullOrEmpty())
            {
                query.LeftJoin<CSM.Customers.Customer>((x, y) => x.CustomerId == y.Id);

                if (!criteria.CustomerCode.IsNullOrEmpty())
                {
                    query.Where<CSM.Customers.Customer>((x, y) => y.Code.Contains(criteria.CustomerCode));
                }

                if (!criteria.CustomerName.IsNullOrEmpty())
                {
                    query.Where<CSM.Customers.Customer>((x, y) => y.Name.Contains(criteria.CustomerName));
                }
            }

            // 成品代码
            // 成品名称
            if (!criteria.ProductCode.IsNullOrEmpty() || !criteria.ProductName.IsNullOrEmpty())
            {
                // The product and item joins hit the same Item table, so each gets its own alias
                // (prd, i), and the lambdas below name their parameter after that alias.
                query.LeftJoin<CYVIVO.Items.Item>("prd", (x, prd) => x.ProductId == prd.Id);

                if (!criteria.ProductCode.IsNullOrEmpty())
                {
                    query.Where<CYVIVO.Items.Item>((x, prd) => prd.Code.Contains(criteria.ProductCode));
                }

                if (!criteria.ProductName.IsNullOrEmpty())
                {
                    query.Where<CYVIVO.Items.Item>((x, prd) => prd.Name.Contains(criteria.ProductName));
                }
            }

            // 物料代码
            // 物料名称
            if (!criteria.ItemCode.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty())
            {
                query.LeftJoin<CYVIVO.Items.Item>("i", (x, i) => x.ItemId == i.Id);

                if (!criteria.ItemCode.IsNullOrEmpty())
                {
                    query.Where<CYVIVO.Items.Item>((x, i) => i.Code.Contains(criteria.ItemCode));
                }

                if (!criteria.ItemName.IsNullOrEmpty())
                {
                    query.Where<CYVIVO.Items.Item>((x, i) => i.Name.Contains(criteria.ItemName));
                }
            }

            // Paging comes from the criteria; LoadWithViewProperty requests the view properties
            // (factory code and the customer, product and item names) along with each row.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 禁止展开列表
        /// </summary>
        /// <param name="factoryId">工厂ID</param>
        /// <param name="customerId">客户ID</param>
        /// <param name="productId">成品ID</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="itemExtProp">物料扩展属性</param>
        /// <returns>禁止展开列表</returns>
        public virtual EntityList<ForbidExpand> GetForbidExpandList(double? factoryId, double? customerId, double? productId, double? itemId, string itemExtProp)
        {
            EntityList<ForbidExpand> returns;

            // Rows must carry exactly the four ids passed in.
            var allEntity = Query().Where(p => p.FactoryId == factoryId && p.CustomerId == customerId && p.ProductId == productId && p.ItemId == itemId).ToList<ForbidExpand>();
            // With no item id the extension property is never consulted, and every id match is
            // returned as it is.
            if (!itemId.HasValue) return allEntity;

            returns = new EntityList<ForbidExpand>();
            // A filled extension property matches any stored rule whose property group intersects
            // it. An empty one matches only rules with no property stored (empty or null).
            if (itemExtProp.IsNotEmpty())
            {
                // The pool is loaded for the searched item only, and the caller's extension string
                // is parsed into that item's property group, the set each stored row is compared
                // with.
                var itemPropertyValuePool = new CYVIVO.Items.ItemPropertyValuePool();
                itemPropertyValuePool.Load(new List<double>() { itemId.Value });
                var itemPropList = itemPropertyValuePool.SetPropertyGroup(CYVIVO.Items.ProductBoms.ItemPropertyExtension.ItemExtPropToList(itemExtProp, itemId.Value));

                allEntity.ForEach(p =>
                {
                    // Each row is parsed with its own ItemId, which equals itemId because the
                    // query matched on it; the row is kept when IntersectPropertyGroup reports an
                    // overlap with the caller's group.
                    var temp = itemPropertyValuePool.SetPropertyGroup(CYVIVO.Items.ProductBoms.ItemPropertyExtension.ItemExtPropToList(p.ItemExtProp, p.ItemId.Value));
                    if (CYVIVO.Items.ProductBoms.ItemPropertyExtension.IntersectPropertyGroup(temp, itemPropList)) returns.Add(p);
                });

                return returns;
            }
            else
            {
                allEntity.ForEach(r =>
                {
                    // A row whose ItemExtProp is null counts as empty.
                    if (string.IsNullOrEmpty(r.ItemExtProp)) returns.Add(r);
                });
                return returns;
            }
        }

        #endregion
    }
}
