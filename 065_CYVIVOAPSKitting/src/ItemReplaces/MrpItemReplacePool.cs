/*
 * Holds material replacement rules and their substitute details in memory. For a plant, customer,
 * product, material and set of property values, it resolves which rule applies and which materials
 * may stand in. Load must be called first: it stores the forbid pool, reads rules and details for
 * the given material ids through ItemReplaceDao, and turns each ItemExtProp into a property list.
 * It then indexes rules by a plant|customer|product key and material, and details by rule id.
 * GetItemReplace walks from the most specific key to the most general, and
 * GetItemReplaceDetailList expands a found rule into the original material plus its substitutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.ForbidItemReplaces;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    public class MrpItemReplacePool
    {
        protected const string Separator = "|";

        /// <summary>
        /// Keyed by the GetItemReplaceKey string, then material id, then all rules for that pair in
        /// the order the DAO returned them; that order decides which rule wins when several fit.
        /// </summary>
        protected Dictionary<string, Dictionary<double, List<ItemRelpaceInfo>>> DicItemRelpaceInfo
        { get; set; }
        /// <summary>
        /// Substitute details per replacement rule id.
        /// </summary>
        protected Dictionary<double, List<ItemReplaceDetailInfo>> DicItemReplaceDetailInfo
        { get; set; }

        /// <summary>
        /// Optional; when null, GetItemReplace skips the forbid check.
        /// </summary>
        protected ForbidItemReplacePool ForbidReplacePool
        { get; set; }
        protected ItemReplaceDao _itemReplaceDao { get; set; }
        public MrpItemReplacePool()
        {
            _itemReplaceDao = AppRuntime.Service.Resolve<ItemReplaceDao>();
        }

        public virtual void Load(List<double> itemIds, ItemPropertyValuePool pvPool, ForbidItemReplacePool forbidReplacePool)
        {
            ForbidReplacePool = forbidReplacePool;
            var replacementItemInfos = _itemReplaceDao.GetItemReplaces(itemIds);
            var replaceItemSubstitutionInfos = _itemReplaceDao.GetItemReplaceDetails(itemIds);
            foreach (var itemInfo in replacementItemInfos)
            {
                // A missing plant, customer or product becomes 0, the same value GetItemReplaceKey
                // uses for a null id, so a rule without a customer lands under a key such as
                // "1|0|7".
                if (!itemInfo.PlantId.HasValue)
                {
                    itemInfo.PlantId = 0;
                }
                if (!itemInfo.CustomerId.HasValue)
                {
                    itemInfo.CustomerId = 0;
                }
                if (!itemInfo.ProductId.HasValue)
                {
                    itemInfo.ProductId = 0;
                }
                // The ItemExtProp string is turned into a property list for the rule's material,
                // and the list returned by pvPool.SetPropertyGroup replaces it; later lookups
                // match against this list.
                itemInfo.PropertyInfoList = ItemPropertyExtension.ItemExtPropToList(itemInfo.ItemExtProp, itemInfo.ItemId);
                itemInfo.PropertyInfoList = pvPool.SetPropertyGroup(itemInfo.PropertyInfoList);
            }
            foreach (var subItemSubstituteInfo in replaceItemSubstitutionInfos)
            {
                subItemSubstituteInfo.PropertyInfoList = ItemPropertyExtension.ItemExtPropToList(subItemSubstituteInfo.ItemExtProp, subItemSubstituteInfo.ItemId);
                subItemSubstituteInfo.PropertyInfoList = pvPool.SetPropertyGroup(subItemSubstituteInfo.PropertyInfoList);
            }
            
            
            // Unlike the kitting config pool, every rule per key and material is kept, because the
            // property match in the inner GetItemReplace chooses among them.
            DicItemRelpaceInfo =
                    replacementItemInfos.GroupBy(p => this.GetItemReplaceKey(p.PlantId, p.CustomerId, p.ProductId)).ToDictionary(p => p.Key, p => p.GroupBy(a => a.ItemId).ToDictionary(r => r.Key, r => r.ToList()));

           
            this.DicItemReplaceDetailInfo =
                    replaceItemSubstitutionInfos.GroupBy(p => p.ItemReplaceId).ToDictionary(p => p.Key, p => p.ToList());

        }

        protected string GetItemReplaceKey(double? factoryId, double? customerId, double? productId)
        {
            // A null id formats as 0, so plant 3, no customer and product 7 give "3|0|7".
            return $"{factoryId.GetValueOrDefault()}{Separator}{customerId.GetValueOrDefault()}{Separator}{productId.GetValueOrDefault()}";
        }

        /// <summary>
        /// Returns null at once when the forbid pool forbids replacement for these inputs.
        /// Otherwise it tries keys from most to least specific: plant+customer+product,
        /// plant+customer, customer+product, customer, plant+product, plant, product, then the
        /// global key. Each step runs only when its ids are non-null and nothing was found yet.
        /// Example: plant 1, no customer and product 7 try "1|0|7", "1|0|0", "0|0|7" and "0|0|0".
        /// </summary>
        public virtual ItemRelpaceInfo GetItemReplace(double? factoryId, double? customerId, double? productId, double itemId, List<ItemPropertyInfo> pvList)
        {
            // A null or empty property list becomes an empty list before it reaches the forbid
            // pool and the key lookups.
            if (pvList.IsNullOrEmpty())
            {
                pvList = new List<ItemPropertyInfo>();
            }
            ItemRelpaceInfo itemRelpaceInfo = null;
            if (ForbidReplacePool != null)
            {
                if (ForbidReplacePool.IsForbidItemReplace(factoryId, customerId, productId, itemId, pvList))
                {
                    return itemRelpaceInfo;
                }
            }
            string itemReplaceKey = string.Empty;
            if (factoryId != null && customerId != null)
            {
                if (productId != null)
                {
                    itemReplaceKey = this.GetItemReplaceKey(factoryId, customerId, productId);
                    itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
                }
                if (itemRelpaceInfo == null)
                {
                    itemReplaceKey = this.GetItemReplaceKey(factoryId, customerId, null);
                    itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
                }
            }
            if (itemRelpaceInfo == null && customerId != null)
            {
                if (productId != null)
                {
                    itemReplaceKey = this.GetItemReplaceKey(null, customerId, productId);
                    itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
                }
                if (itemRelpaceInfo == null)
                {
                    itemReplaceKey = this.GetItemReplaceKey(null, customerId, null);
                    itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
                }
            }
            if (itemRelpaceInfo == null && factoryId != null)
            {
                if (productId != null)
                {
                    itemReplaceKey = this.GetItemReplaceKey(factoryId, null, productId);
                    itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
                }
                if (itemRelpaceInfo == null)
                {
                    itemReplaceKey = this.GetItemReplaceKey(factoryId, null, null);
                    itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
                }
            }
            if (itemRelpaceInfo == null && productId != null)
            {
                itemReplaceKey = this.GetItemReplaceKey(null, null, productId);
                itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
            }
            if (itemRelpaceInfo == null)
            {
                itemReplaceKey = this.GetItemReplaceKey(null, null, null);
                itemRelpaceInfo = this.GetItemReplace(itemReplaceKey, itemId, pvList);
            }
            return itemRelpaceInfo;
        }

        protected virtual ItemRelpaceInfo GetItemReplace(string key, double itemId, List<ItemPropertyInfo> pvList)
        {
            if (pvList.IsNullOrEmpty())
            {
                pvList = new List<ItemPropertyInfo>();
            }
            Dictionary<double, List<ItemRelpaceInfo>> dicItemReplaceInfos = null;
            List<ItemRelpaceInfo> itemReplaceInfos = null;
            ItemRelpaceInfo itemReplaceInfo = null;
            // Counts distinct PropertyGroup values among the requested properties, e.g. groups A,
            // A and B give 2, and passes that count to IntersectPropertyGroup for each candidate.
            var pvCount = pvList.GroupBy(p => p.PropertyGroup).Count();
            if (DicItemRelpaceInfo.TryGetValue(key, out dicItemReplaceInfos)&&
                dicItemReplaceInfos.TryGetValue(itemId, out itemReplaceInfos))
            {
                // The first candidate that IntersectPropertyGroup accepts is returned; a missing
                // key, a missing material or no fitting candidate gives null.
                foreach (var itemReplace in itemReplaceInfos)
                {
                    bool isFit = pvList.IntersectPropertyGroup(itemReplace.PropertyInfoList, pvCount);
                    if (isFit)
                    {
                        itemReplaceInfo = itemReplace;
                        break;
                    }
                }
            }
            return itemReplaceInfo;
        }

        public virtual List<ItemReplaceDetailInfo> GetItemReplaceDetailList(double itemReplaceId)
        {
              List<ItemReplaceDetailInfo> itemReplaceInfos = null;
              // Returns the pooled list itself, not a copy; an unknown rule id gives a new empty
              // list.
              if (DicItemReplaceDetailInfo.TryGetValue(itemReplaceId, out itemReplaceInfos))
              {
                  return itemReplaceInfos;
              }
            return new List<ItemReplaceDetailInfo>();
        }

        /// <summary>
        /// Puts the original material first, before its substitutes, at rate 1. Its priority is one
        /// below the lowest substitute's, e.g. substitutes 1 and 2 give 0. When the rule has no
        /// substitutes, its priority keeps the default value.
        /// </summary>
        public virtual List<ItemReplaceDetailInfo> GetItemReplaceDetailList(ItemRelpaceInfo itemReplace)
        {
            List<ItemReplaceDetailInfo> rs = new List<ItemReplaceDetailInfo>();
            var itemReplaceDetails = this.GetItemReplaceDetailList(itemReplace.Id);
            var sameItemReplace = new ItemReplaceDetailInfo();
            sameItemReplace.ItemReplaceId = itemReplace.Id;
            sameItemReplace.ItemId = itemReplace.ItemId;
            sameItemReplace.ItemExtProp = itemReplace.ItemExtProp;
            sameItemReplace.ItemExtPropName = itemReplace.ItemExtPropName;
            // The original material's properties go into a new list, so adding or removing entries
            // there does not change the rule's own list.
            sameItemReplace.PropertyInfoList = new List<ItemPropertyInfo>();
            sameItemReplace.PropertyInfoList.AddRange(itemReplace.PropertyInfoList);
            if (itemReplaceDetails.Count > 0)
            {
                sameItemReplace.Prority = itemReplaceDetails.Min(p => p.Prority) - 1;
            }
            sameItemReplace.ReplaceRate = 1;
            rs.Add(sameItemReplace);
            // Substitutes follow in the order stored for the rule, not sorted by Prority.
            rs.AddRange(itemReplaceDetails);
            return rs;
        }
    }
}
