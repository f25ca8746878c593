/*
 * Caches combination replacement rules in memory for kitting, first by plant and customer, then by
 * product. Load must run before any lookup, because it fills the two dictionaries the lookups
 * read. A header is chosen by trying plant and customer together, then customer only, then plant
 * only, then neither, and taking the first header whose property groups intersect the caller's
 * property values. The detail lines of that header are then returned, minus every combination
 * group that holds a line forbidden by the forbid pool.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.Kitting.CombinationReplaces.Models;
using CYVIVO.APS.Kitting.ForbidItemReplaces.Models;
using CYVIVO.APS.Kitting.ForbidItemReplaces;



namespace CYVIVO.APS.Kitting.CombinationReplaces
{
    /// <summary>
    /// 组合替代池
    /// </summary>
    public class MrpCombinationReplacePool
    {
        #region
        /// <summary>
        /// Joins plant id and customer id into the outer dictionary key, for example plant 5 and
        /// customer 7 give "5|7".
        /// </summary>
        protected const string Separator = "|";

        /// <summary>
        /// 组合替代信息
        /// </summary>
        protected Dictionary<string, Dictionary<double, List<ComReplaceInfo>>> DicItemRelpaceInfo { get; set; }

        /// <summary>
        /// 组合替代明细信息
        /// </summary>
        protected Dictionary<double, List<ComReplaceDetailInfo>> DicItemReplaceDetailInfo { get; set; }

        protected CombinationReplaceDao _combinationReplaceCtrl { get; set; }

        protected ForbidItemReplacePool ForbidReplacePool { get; set; }

        #endregion

        /// <summary>
        /// Resolves the data access object from the application service container.
        /// </summary>
        public MrpCombinationReplacePool()
        {
            _combinationReplaceCtrl = AppRuntime.Service.Resolve<CombinationReplaceDao>();
        }

        #region


        /// <summary>
        /// Replaces any earlier cache, and keeps the forbid pool for later detail filtering.
        /// </summary>
        public virtual void Load(List<double> itemIds, ItemPropertyValuePool pvPool,
          ForbidItemReplacePool forbidReplacePool)
        {
            this.ForbidReplacePool = forbidReplacePool;
            List<ComReplaceInfo> comReplaceInfos = _combinationReplaceCtrl.GetComReplaceInfos(itemIds);

            List<ComReplaceDetailInfo> comReplaceDetailInfos = _combinationReplaceCtrl.GetComReplaceDetailInfos(itemIds);

            foreach (var s in comReplaceInfos)
            {
                // A header with no plant or customer is stored under 0 for it, matching
                // GetComReplaceKey, which turns a null id into 0; a rule for any customer of plant
                // 5 lands under "5|0".
                if (s.PlantId == null)
                {
                    s.PlantId = 0;
                }
                if (s.CustomerId == null)
                {
                    s.CustomerId = 0;
                }
                // Property values are parsed from the extension text, then passed through
                // pvPool.SetPropertyGroup, because the lookups compare by property group.
                s.PropertyInfoList = s.ItemExtProp.ItemExtPropToList(s.ProductId);
                s.PropertyInfoList = pvPool.SetPropertyGroup(s.PropertyInfoList);
            }

            foreach (var s in comReplaceDetailInfos)
            {
                s.PropertyInfoList = s.ItemExtProp.ItemExtPropToList(s.ItemId);
                s.PropertyInfoList = pvPool.SetPropertyGroup(s.PropertyInfoList);
                s.ReplacePropertyInfoList = s.ReplaceItemExtProp.ItemExtPropToList(s.ReplaceItemId);
                s.ReplacePropertyInfoList = pvPool.SetPropertyGroup(s.ReplacePropertyInfoList);
            }

            // The outer key is plant and customer, the inner key is ProductId; several headers can
            // share both, and their list order decides which one GetComReplaceInfo finds first.
            DicItemRelpaceInfo = comReplaceInfos.GroupBy(p => GetComReplaceKey(p.PlantId, p.CustomerId))
                .ToDictionary(p => p.Key,
                p => p.GroupBy(q => q.ProductId)
                 .ToDictionary(q => q.Key, q => q.ToList()));

            // Details are indexed by header id, the same key GetComReplaceDetailList reads with
            // comReplaceInfo.Id.
            DicItemReplaceDetailInfo = comReplaceDetailInfos.GroupBy(p => p.CombinationReplaceId)
                .ToDictionary(p => p.Key, p => p.ToList());


        }

        /// <summary>
        /// GetValueOrDefault maps null to 0, so a null id reaches the same key as the 0 written by
        /// Load.
        /// </summary>
        protected string GetComReplaceKey(double? factoryId, double? customerId)
        {
            return factoryId.GetValueOrDefault() + Separator + customerId.GetValueOrDefault();

        }

        /// <summary>
        /// Falls back from the most specific key to the most general: for plant 5 and customer 7
        /// the keys tried are "5|7", "0|7", "5|0" and "0|0". A step whose id is missing is skipped,
        /// so with plant 5 and no customer only "5|0" and "0|0" are tried. Returns null when no key
        /// yields a match.
        /// </summary>
        public virtual ComReplaceInfo GetComReplaceInfo(double? factoryId, double? customerId,
            double productId, List<ItemPropertyInfo> pvList)
        {
            if (pvList.IsNullOrEmpty())
            {
                pvList = new List<ItemPropertyInfo>();
            }

            ComReplaceInfo result = null;
            string key = string.Empty;

            if (factoryId.HasValue && customerId.HasValue)
            {
                key = GetComReplaceKey(factoryId, customerId);
                result = GetComReplaceInfo(key, productId, pvList);
            }

            if (result == null && customerId.HasValue)
            {
                key = GetComReplaceKey(null, customerId);
                result = GetComReplaceInfo(key, productId, pvList);
            }

            if (result == null && factoryId.HasValue)
            {
                key = GetComReplaceKey(factoryId, null);
                result = GetComReplaceInfo(key, productId, pvList);
            }

            if (result == null)
            {
                key = GetComReplaceKey(null, null);
                result = GetComReplaceInfo(key, productId, pvList);
            }
            return result;

        }

        /// <summary>
        /// Returns the first header, in list order, for which IntersectPropertyGroup is true, given
        /// the caller's values and their count of distinct property groups. It returns null when
        /// the key or product is absent or no header matches.
        /// </summary>
        protected virtual ComReplaceInfo GetComReplaceInfo(string key, double productId, List<ItemPropertyInfo> pvList)
        {
            Dictionary<double, List<ComReplaceInfo>> dicProduct = null;
            List<ComReplaceInfo> product = null;
            ComReplaceInfo result = null;

            if (pvList == null)
            {
                pvList = new List<ItemPropertyInfo>();
            }

            // An empty property list gives a group count of 0.
            var totalPGCount = pvList.GroupBy(p => p.PropertyGroup).Count();
            bool intersect;

            if (DicItemRelpaceInfo.TryGetValue(key, out dicProduct) &&
                dicProduct.TryGetValue(productId, out product))
            {
                foreach (var p in product)
                {
                    intersect = pvList.IntersectPropertyGroup(p.PropertyInfoList, totalPGCount);
                    if (intersect)
                    {
                        result = p;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Any forbidden line excludes its whole combination group, because the group's lines are
        /// replaced together. Without a forbid pool nothing is excluded. A header with no details
        /// yields an empty list.
        /// </summary>
        public virtual List<ComReplaceDetailInfo> GetComReplaceDetailList(double? factoryId, double? customerId,
            ComReplaceInfo comReplaceInfo)
        {
            List<string> forbidComGroup = new List<string>();
            List<ComReplaceDetailInfo> result = new List<ComReplaceDetailInfo>();
            List<ComReplaceDetailInfo> details = null;

            if (DicItemReplaceDetailInfo.TryGetValue(comReplaceInfo.Id, out details))
            {
                foreach (var c in details)
                {
                    if (ForbidReplacePool != null &&
                        ForbidReplacePool.IsForbidItemReplace(factoryId, customerId, comReplaceInfo.ProductId, c.ItemId, c.PropertyInfoList))
                    {
                        forbidComGroup.Add(c.CombinationGroup);
                    }
                }


                // Group names are collected first, so one forbidden line removes even the lines of
                // its group that appear before it.
                result = details.Where(p => !forbidComGroup.Contains(p.CombinationGroup)).ToList();


            }

            return result;
        }

        #endregion
    }
}
