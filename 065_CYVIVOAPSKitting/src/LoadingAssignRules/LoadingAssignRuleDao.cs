/*
 * Queries lead-time rules in three ways: a flat projection into LoadingAssignRuleEx, a paged
 * search driven by LoadingAssignRuleCriteria, and a lookup of rules sharing one factory, product
 * model, item and process tech. That lookup then narrows by item extended property. It either
 * intersects property groups built through ItemPropertyValuePool or, when no property is
 * requested, keeps only rules without one.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Items.ProductBoms;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    #region Code Dao
    public class LoadingAssignRuleDao : BaseDao<LoadingAssignRule>
    {
        #region 分层代码需求开发可通过 ItemsDao 覆盖和新增业务方法
        /// <summary>
        /// 获取生产提前期扩展视图的数据
        /// </summary>
        public virtual List<LoadingAssignRuleEx> GetLoadingAssignRuleExList()
        {
            // Selects nine columns and converts the rows to LoadingAssignRuleEx.
            // ItemPropertyInfoList is not among them.
            return Query().Select(x => new
            {
                x.FactoryId,
                x.ProductModelId,
                x.ItemId,
                x.ItemExtProp,
                x.ItemExtPropName,
                x.ProcessTechId,
                x.OrderQtyLower,
                x.OrderQtyUpper,
                x.Cycle
            }).ToList<LoadingAssignRuleEx>().ToList();
        }

        /// <summary>
        /// 根据条件查询生产提前期规则列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<LoadingAssignRule> GetLoadingAssignRuleList(
            LoadingAssignRuleCriteria criteria)
        {
            // Starts from every rule. Each optional criteria field below is checked for a value
            // before a Where or Join condition is built from it.
            var entities = Query();
            if (criteria.FacotryId.HasValue)
                entities.Where(p => p.FactoryId == criteria.FacotryId);
            if (criteria.ProductModelId.HasValue)
                entities.Where(p => p.ProductModelId == criteria.ProductModelId);
            if (criteria.ProcessTechId.HasValue)
                entities.Where(p => p.ProcessTechId == criteria.ProcessTechId);
            // Item code and item name each call Join<Item> with ItemId equality and a Contains
            // test on Code or Name.
            if (criteria.ItemCode.IsNotEmpty())
                entities.Join<Item>((l, i) => i.Id == l.ItemId && i.Code.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty())
                entities.Join<Item>((l, i) => i.Id == l.ItemId && i.Name.Contains(criteria.ItemName));
            // Pages with the criteria's PagingInfo and asks for view properties to be
            // eager-loaded, so ProcessTechName, Sam and ItemName come with the page.
            return entities.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产提前期列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<LoadingAssignRule> GetLoadingAssignRuleList()
        {
            // Loads every rule, unfiltered and unpaged.
            return Query().ToList();
        }

        /// <summary>
        /// 获取生产提前期列表
        /// </summary>
        /// <param name="factoryId"></param>
        /// <param name="proModelId"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="proTechId"></param>
        /// <returns></returns>
        public virtual EntityList<LoadingAssignRule> GetLoadingAssignRuleList(double? factoryId, double? proModelId,
            double? itemId, string itemExtProp, double? proTechId)
        {
            // Equality on all four reference ids narrows the set first. itemExtProp is not part of
            // the query and is applied in memory below.
            var loadingAssignRuleList = Query().Where(p =>  p.FactoryId == factoryId &&
                                                            p.ProductModelId == proModelId &&
                                                            p.ProcessTechId == proTechId &&
                                                            p.ItemId == itemId)
                                               .ToList();
            //物料ID为NULL则为全部物料，直接返回
            if (itemId == null) return loadingAssignRuleList;

            var returns = new EntityList<LoadingAssignRule>();

            if (itemExtProp.IsNotEmpty())
            {
                var pool = new ItemPropertyValuePool();
                // Every rule kept by the query has ItemId equal to the non-null itemId, so
                // ItemId.Value cannot fail here. Adding itemId still gives the pool an id to load
                // when no rule matched.
                var itemIdList = loadingAssignRuleList.Where(p => p.ItemId != null).Select(r => r.ItemId.Value).ToList();
                itemIdList.Add(itemId.Value);
                pool.Load(itemIdList);
                // Builds the requested property group from itemExtProp for itemId. Each rule is
                // then kept only when its own group, built the same way from its ItemExtProp,
                // intersects this one according to IntersectPropertyGroup.
                var itemPropList = pool.SetPropertyGroup(itemExtProp.ItemExtPropToList(itemId.Value));
                loadingAssignRuleList.ForEach(p =>
                {
                    if (pool.SetPropertyGroup(p.ItemExtProp.ItemExtPropToList(p.ItemId.Value))
                            .IntersectPropertyGroup(itemPropList))
                        returns.Add(p);
                });

                return returns;
            }
            //生产提前分析中如果物料扩展属性为空，则只能取出设置中扩展属性为空的
            else
            {
                // Without requested extended properties, only rules whose ItemExtProp is empty
                // are returned; rules holding null count as empty.
                loadingAssignRuleList.ForEach(r =>
                {
                    if (string.IsNullOrEmpty(r.ItemExtProp))
                        returns.Add(r);
                });
                return returns;
            }
        }

        #endregion
    }
    #endregion
}
