/*
 * Reads forbidden item replacement rules and the items they refer to from the database. QueryDatas
 * builds a filtered, paged list of rules. GetItemsFormTypeIncluded narrows a given set of item
 * ids. GetForbidItemReplace finds one rule for an exact plant, customer, product and item
 * combination, matching extended properties through an ItemPropertyValuePool.
 * GetForbidItemReplaces loads in bulk the rules that ForbidItemReplacePool turns into its lookup
 * table.
 */
using CYVIVO.Core;
using CYVIVO.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Items;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Items.ProductBoms.Models;
using System.Data;
using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.Kitting.ForbidItemReplaces.Models;

namespace CYVIVO.APS.Kitting.ForbidItemReplaces.Daos
{
    /// <summary>
    /// Data access for ForbidItemReplace entities. Rule queries start from BaseDao's Query(), while
    /// item queries use DB.Query.
    /// </summary>
    public class ForbidItemReplaceDao : BaseDao<ForbidItemReplace>
    {
        /// <summary>
        /// 厩蓥歊뤱亥靏鞌攷
        /// </summary>
        /// <param name="criteria">搊攷</param>
        /// <returns></returns>
        public virtual EntityList QueryDatas(ForbidItemReplaceCriteria criteria)
        {
            // Each criterion that has text adds a substring (Contains) filter, and a blank
            // criterion adds nothing, so an empty criteria object lists every rule, paged.
            var query = Query();
            if (!criteria.PlantCode.IsNullOrWhiteSpace())
            {
                query.Where(e => e.Plant.Code.Contains(criteria.PlantCode));
            }
            if (!criteria.PlantName.IsNullOrWhiteSpace())
            {
                query.Where(e => e.Plant.Name.Contains(criteria.PlantName));
            }
            if (!criteria.CustomerCode.IsNullOrWhiteSpace())
            {
                query.Where(e => e.Customer.Code.Contains(criteria.CustomerCode));
            }
            if (!criteria.CustomerName.IsNullOrWhiteSpace())
            {
                query.Where(e => e.Customer.Name.Contains(criteria.CustomerName));
            }
            // The item table is joined under the alias prd only when a product filter is present,
            // so queries without one skip the join; ProductId links the rule to that item row.
            if (!criteria.ProductCode.IsNullOrEmpty() || !criteria.ProductName.IsNullOrEmpty())
            {
                query.LeftJoin<Item>("prd", (x, prd) => x.ProductId == prd.Id);
                if (!criteria.ProductCode.IsNullOrEmpty())
                {
                    query.Where<Item>((x, prd) => prd.Code.Contains(criteria.ProductCode));
                }
                if (!criteria.ProductName.IsNullOrEmpty())
                {
                    query.Where<Item>((x, prd) => prd.Name.Contains(criteria.ProductName));
                }
            }
            // A second join of the same item table, aliased i, resolves the rule's ItemId; the
            // separate alias keeps these filters apart from the product join's.
            if (!criteria.ItemCode.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty())
            {
                query.LeftJoin<Item>("i", (x, i) => x.ItemId == i.Id);
                if (!criteria.ItemCode.IsNullOrEmpty())
                {
                    query.Where<Item>((x, i) => i.Code.Contains(criteria.ItemCode));
                }
                if (!criteria.ItemName.IsNullOrEmpty())
                {
                    query.Where<Item>((x, i) => i.Name.Contains(criteria.ItemName));
                }
            }
            // Paging comes from the criteria, and view properties are eager-loaded so the list
            // carries display fields of the related records.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 歃馥欴腯꿥剒粒䅟
        /// </summary>
        /// <param name="itemIds"></param>
        /// <param name="itemTypeValueList"></param>
        /// <param name="state"></param>
        /// <param name="keyword"></param>
        /// <param name="pageinfo"></param>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Items.Item> GetItemsFormTypeIncluded(List<double> itemIds, List<int> itemTypeValueList, State? state, string keyword, PagingInfo pageinfo = null)
        {
            // Only items whose id is in itemIds can be returned; the other arguments only narrow
            // that set.
            var query = DB.Query<CYVIVO.Items.Item>().Where(p => itemIds.Contains(p.Id));
            // A keyword matches when it occurs in any one of code, name, description, model name
            // or purchasing agent name.
            if (keyword.IsNotEmpty()) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword) || p.Description.Contains(keyword) || p.Model.Name.Contains(keyword) || p.PurchasingAgent.Name.Contains(keyword));
            // A null type list means no type filter, while an empty list matches no item because
            // Contains is then false for every row.
            if (itemTypeValueList != null)
            {
                query = query.Where(p => itemTypeValueList.Contains((int)p.Type));
            }
            // Both sides are cast to int? so the enum state is compared by its numeric value; a
            // null state skips the filter.
            if (state.HasValue) query.Where(p => (int?)p.State == (int?)state);
            return query.ToList(pageinfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 營䅟<id>?
        /// </summary>
        /// <param name="plantId"></param>
        /// <param name="customerId"></param>
        /// <param name="productId"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <returns></returns>
        public virtual ForbidItemReplace GetForbidItemReplace(double? plantId, double? customerId, double? productId, double? itemId, string itemExtProp)
        {
            // Candidates must equal all four ids. Several rows can remain because rules for the
            // same item may differ in their extended properties.
            var entities = Query()
                    .Where(x => x.PlantId == plantId)
                    .Where(x => x.CustomerId == customerId)
                    .Where(x => x.ProductId == productId)
                    .Where(x => x.ItemId == itemId)
                    .ToList();
            // Without an item id there are no properties to compare, so the first candidate is
            // taken.
            if (!itemId.HasValue)
            {
                return entities.FirstOrDefault();
            }
            if (itemExtProp.IsNotEmpty())
            {

                // The pool is loaded for this one item so that the requested properties and each
                // candidate's stored properties are grouped the same way before they are compared.
                ItemPropertyValuePool pvPool = new ItemPropertyValuePool();
                pvPool.Load(new List<double>() { itemId.Value });
                var pvList = pvPool.SetPropertyGroup(itemExtProp.ItemExtPropToList(itemId.Value));
 
                foreach (var frInfo in entities)
                {
                    // frInfo.ItemId has a value here because the query matched it to itemId, which
                    // was checked above.
                    var pvChkList = pvPool.SetPropertyGroup(frInfo.ItemExtProp.ItemExtPropToList(frInfo.ItemId.Value));
                    var chkInfo = pvChkList.IntersectPropertyGroup(pvList);
                    if (chkInfo)
                    {
                        return frInfo;
                    }
                }
            }
            else
            {
                // With no requested properties, only a rule stored without extended properties
                // counts as a match.
                foreach (var frInfo in entities)
                {
                    if (string.IsNullOrEmpty(frInfo.ItemExtProp))
                    {
                        return frInfo;
                    }
                }
            }
            // Null means no candidate matched, which includes the case where the query returned no
            // rows.
            return null;
        }

        /// <summary>
        /// 築馥ジ歃数뤲䅟
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual List<ForbidItemReplaceInfo> GetForbidItemReplaces(List<double> itemIds)
        {
            // Each id list handed to the lambda as tmpIds is converted to double? so that Contains
            // can be compared with the nullable ProductId and ItemId columns.
            return itemIds.SplitContains(tmpIds =>
            {
                List<double?> tmp1Ids = tmpIds.Select(q => new double?(q)).ToList();

                // A rule is kept if its product or its item is among the ids; rules with neither
                // product nor item are kept in every call. Only six columns are read, and
                // PropertyInfoList is left for ForbidItemReplacePool.Load to fill.
                return Query()
                    .Where(p => tmp1Ids.Contains(p.ProductId)
                    || tmp1Ids.Contains(p.ItemId)
                    || (p.ProductId == null && p.ItemId == null)
                    )
                    .Select(p => new
                    {
                        p.PlantId,
                        p.CustomerId,
                        p.ProductId,
                        p.ItemId,
                        p.ItemExtProp,
                        p.ItemExtPropName
                    })
                    .ToList<ForbidItemReplaceInfo>()
                    .ToList();
            });
        }
    }
}
