/*
 * Holds forbidden item replacement rules in memory and answers whether a replacement is forbidden
 * for a given plant, customer, product and item with given properties. Load must run first: it
 * fetches the rules through ForbidItemReplaceDao, turns missing ids into 0 as a wildcard, and
 * indexes the rules by a "plant|customer|product" key and then by item id. IsForbidItemReplace
 * walks from the most specific key to the most general, calling GetForbidItemReplace for each one,
 * which checks the requested property groups against each rule's.
 */
using CYVIVO.Core.Common;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ForbidItemReplaces.Models;
using CYVIVO.APS.Kitting.ForbidItemReplaces.Daos;

namespace CYVIVO.APS.Kitting.ForbidItemReplaces
{
    /// <summary>
    /// 錁鲭扜氚赱
    /// </summary>
    public class ForbidItemReplacePool
    {
        /// <summary>
        /// 氤? 鲁?
        /// </summary>
        protected const string Separator = "|";

        /// <summary>
        /// 鞎割侧<氤? 鞏胳偓什⒌?
        /// </summary>
        protected Dictionary<string, Dictionary<double, List<ForbidItemReplaceInfo>>> DicForbidItemReplace { get; set; }

        /// <summary>
        /// Resolved from the application's service resolver in the constructor rather than passed
        /// in.
        /// </summary>
        protected ForbidItemReplaceDao _forbidItemReplaceCtrl { get; set; }

        #region Constructor

        public ForbidItemReplacePool()
        {
            _forbidItemReplaceCtrl = ((IServiceResolver)AppRuntime.Service).Resolve<ForbidItemReplaceDao>();
        }

        #endregion

        /// <summary>
        /// 氅胳灛氩般?
        /// </summary>
        /// <param name="itemIds"></param>
        /// <param name="pvPool"></param>
        public virtual void Load(List<double> itemIds, ItemPropertyValuePool pvPool)
        {
            // Rules come back with nullable ids; each null is replaced with 0 below so it can be
            // used in the string key and the item dictionary.
            var list = _forbidItemReplaceCtrl.GetForbidItemReplaces(itemIds);
            foreach (var item in list)
            {
                if (!item.PlantId.HasValue)
                {
                    item.PlantId = 0;
                }
                if (!item.CustomerId.HasValue)
                {
                    item.CustomerId = 0;
                }
                if (!item.ProductId.HasValue)
                {
                    item.ProductId = 0;
                }
                // ItemId 0 marks a rule for any item, so such a rule gets an empty property list.
                // Rules for a specific item get their extended properties parsed and then grouped
                // by pvPool.
                if (!item.ItemId.HasValue)
                {
                    item.ItemId = 0;
                    item.PropertyInfoList = new List<ItemPropertyInfo>();
                }
                else
                {
                    item.PropertyInfoList = item.ItemExtProp.ItemExtPropToList(item.ItemId.Value);
                    item.PropertyInfoList = pvPool.SetPropertyGroup(item.PropertyInfoList);
                }
            }
            // The outer key is plant|customer|product and the inner key is the item id; each inner
            // entry keeps every rule that shares both. This replaces any earlier dictionary, and
            // GetForbidItemReplace reads it without a null check, so calling that before Load
            // throws.
            DicForbidItemReplace = list.GroupBy(p => GetForbidItemReplaceKey(p.PlantId, p.CustomerId, p.ProductId)).ToDictionary(p => p.Key, p => p.GroupBy(q => q.ItemId.Value).ToDictionary(q => q.Key, q => q.ToList()));
        }

        /// <summary>
        /// 弶猂氚赱
        /// </summary>
        protected string GetForbidItemReplaceKey(double? factoryId, double? customerId, double? productId)
        {
            // Null ids become 0, the same way Load stored them. For example, plant 5, no customer
            // and product 12 give "5|0|12".
            return (factoryId ?? 0) + Separator + (customerId ?? 0) + Separator + (productId ?? 0);
        }

        /// <summary>
        /// 欉嶈獦氚赱
        /// </summary>
        /// <param name="factoryId"></param>
        /// <param name="customerId"></param>
        /// <param name="productId"></param>
        /// <param name="itemId"></param>
        /// <param name="pvList"></param>
        /// <returns></returns>
        public virtual bool IsForbidItemReplace(double? factoryId, double? customerId, double? productId, double itemId, List<ItemPropertyInfo> pvList)
        {
            // Missing properties are treated as an empty list.
            if (pvList.IsNullOrEmpty())
            {
                pvList = new List<ItemPropertyInfo>();
            }
            ForbidItemReplaceInfo forbidItemReplaceInfo = null;
            string key = string.Empty;
            // The tier order is plant with customer, then customer alone, then plant alone, then
            // neither. Within a tier the lookups go: product with the exact item, product with any
            // item (0), all products with the exact item, all products with any item. For factory
            // 1, customer 2, product 3 and item 4, the first lookups are "1|2|3"/4, "1|2|3"/0,
            // "1|2|0"/4 and "1|2|0"/0, then "0|2|3"/4 and so on.
            if (factoryId.HasValue && customerId.HasValue)
            {
                // Without a product id the product-specific lookups are skipped and the search
                // starts at the all-products key.
                if (productId.HasValue)
                {
                    key = GetForbidItemReplaceKey(factoryId, customerId, productId);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
                }
                if (forbidItemReplaceInfo == null && productId.HasValue)
                {
                    key = GetForbidItemReplaceKey(factoryId, customerId, productId);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, 0, pvList);
                }
                if (forbidItemReplaceInfo == null)
                {
                    key = GetForbidItemReplaceKey(factoryId, customerId, null);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
                }
                if (forbidItemReplaceInfo == null)
                {
                    key = GetForbidItemReplaceKey(factoryId, customerId, null);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, 0, pvList);
                }
                // A match at any tier ends the search; otherwise forbidItemReplaceInfo is still
                // null when the next tier starts.
                if (forbidItemReplaceInfo != null)
                {
                    return true;
                }
            }

            // The plant position in this key is 0, so only rules stored without a plant match in
            // this tier.
            if (customerId.HasValue)
            {
                if (productId.HasValue)
                {
                    key = GetForbidItemReplaceKey(null, customerId, productId);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
                }
                if (forbidItemReplaceInfo == null && productId.HasValue)
                {
                    key = GetForbidItemReplaceKey(null, customerId, productId);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, 0, pvList);
                }
                if (forbidItemReplaceInfo == null)
                {
                    key = GetForbidItemReplaceKey(null, customerId, null);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
                }
                if (forbidItemReplaceInfo == null)
                {
                    key = GetForbidItemReplaceKey(null, customerId, null);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, 0, pvList);
                }
                if (forbidItemReplaceInfo != null)
                {
                    return true;
                }
            }

            // The customer position in this key is 0, so only rules stored without a customer
            // match in this tier.
            if (factoryId.HasValue)
            {
                if (productId.HasValue)
                {
                    key = GetForbidItemReplaceKey(factoryId, null, productId);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
                }
                if (forbidItemReplaceInfo == null && productId.HasValue)
                {
                    key = GetForbidItemReplaceKey(factoryId, null, productId);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, 0, pvList);
                }
                if (forbidItemReplaceInfo == null)
                {
                    key = GetForbidItemReplaceKey(factoryId, null, null);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
                }
                if (forbidItemReplaceInfo == null)
                {
                    key = GetForbidItemReplaceKey(factoryId, null, null);
                    forbidItemReplaceInfo = GetForbidItemReplace(key, 0, pvList);
                }
                if (forbidItemReplaceInfo != null)
                {
                    return true;
                }
            }

            // The last tier uses rules with neither plant nor customer: product with the exact
            // item, then all products with the exact item, then product with any item. The key
            // "0|0|0" is looked up only with the exact item id here, not with item 0.
            if (productId.HasValue)
            {
                key = GetForbidItemReplaceKey(null, null, productId);
                forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
            }

            // forbidItemReplaceInfo is null here whenever productId has no value, so in that case
            // this lookup always runs.
            if (forbidItemReplaceInfo is null)
            {
                key = GetForbidItemReplaceKey(null, null, null);
                forbidItemReplaceInfo = GetForbidItemReplace(key, itemId, pvList);
            }

            if (forbidItemReplaceInfo is null && productId.HasValue)
            {
                key = GetForbidItemReplaceKey(null, null, productId);
                forbidItemReplaceInfo = GetForbidItemReplace(key, 0, pvList);
            }
            return forbidItemReplaceInfo != null;
        }

        /// <summary>
        /// 弶猂氚赱
        /// </summary>
        /// <param name="key"></param>
        /// <param name="itemId"></param>
        /// <param name="pvList"></param>
        /// <returns></returns>
        protected virtual ForbidItemReplaceInfo GetForbidItemReplace(string key, double itemId, List<ItemPropertyInfo> pvList)
        {
            // Missing properties are treated as an empty list, the same as in IsForbidItemReplace.
            if (pvList.IsNullOrEmpty())
            {
                pvList = new List<ItemPropertyInfo>();
            }
            Dictionary<double, List<ForbidItemReplaceInfo>> dicItemId = null;
            List<ForbidItemReplaceInfo> forbidItemReplaceInfoList = null;
            ForbidItemReplaceInfo forbidItemReplaceInfo = null;
            // Counts the distinct property groups in the request, which is passed to
            // IntersectPropertyGroup along with each rule's list. For example, properties in
            // groups A, A and B give 2.
            var propertyGroupCount = pvList.GroupBy(p => p.PropertyGroup).Count();
            // A missing key or item id yields null, which sends the caller on to the next, more
            // general lookup.
            if (this.DicForbidItemReplace.TryGetValue(key, out dicItemId) && dicItemId.TryGetValue(itemId, out forbidItemReplaceInfoList))
            {
                // Item id 0 returns the first rule under the key with no property check, since
                // Load gave those rules an empty property list.
                if (itemId == 0)
                {
                    forbidItemReplaceInfo = forbidItemReplaceInfoList.First();
                }
                else
                {
                    // The first rule whose property list IntersectPropertyGroup reports as
                    // matching pvList is returned, and later rules are not examined.
                    foreach (var frInfo in forbidItemReplaceInfoList)
                    {
                        var checkSameGroup = pvList.IntersectPropertyGroup(frInfo.PropertyInfoList, propertyGroupCount);
                        if (checkSameGroup)
                        {
                            forbidItemReplaceInfo = frInfo;
                            break;
                        }
                    }
                }
            }
            return forbidItemReplaceInfo;
        }
    }
}
