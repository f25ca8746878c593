/*
 * Holds forbid-expand records in memory and finds the one that applies to a factory, customer,
 * product, item and set of item property values. Load reads every record through ForbidExpandDao,
 * turns missing ids into 0, converts each item's extended-property string into a grouped property
 * list, and indexes records by a factory|customer|product key and then by item id. The public
 * GetForbidExpandInfo walks a fixed order of keys from most to least specific and returns the
 * first match. Load must run before any lookup, since the index is unset until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ForbidExpands.Models;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Services;
namespace CYVIVO.APS.Kitting.ForbidExpands
{
    /// <summary> 禁止扩产池 /// </summary> 
    public class MrpForbidExpandPool
    {
        protected const string Separator = "|";

        /// <summary>
        /// Outer key is factory|customer|product with 0 for an empty part; inner key is item id
        /// with 0 for records naming no item; GroupBy keeps each list in the order the DAO returned
        /// it.
        /// </summary>
        protected Dictionary<string,Dictionary<double,List<ForbidExpandInfo>>> DicForbidExpandInfo { get; set; }

        /// <summary>
        /// 禁止扩产数据访问类对象
        /// </summary>
        protected ForbidExpandDao _forbidExpandDao { get; set; }
        /// <summary>
        /// MRP禁止扩产池构造函数
        /// </summary>
        public MrpForbidExpandPool()
        {
            _forbidExpandDao = AppRuntime.Service.Resolve<ForbidExpandDao>();
        }

        /// <summary>
        /// When pvPool is null, a local pool is built from the distinct item and product ids of the
        /// loaded records and used only inside this call.
        /// </summary>
        public void Load(ItemPropertyValuePool pvPool)
        {
            var list = _forbidExpandDao.GetAllForbidExpandInfos();
            if (pvPool == null)
            {
                //需要做属性池
                var itemList = list.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).ToList();
                itemList.AddRange(list.Where(p => p.ProductId.HasValue).Select(p => p.ProductId.Value));
                itemList = itemList.Distinct().ToList();
                pvPool = new ItemPropertyValuePool();
                pvPool.Load(itemList);
            }
            foreach (var item in list)
            {
                // Missing ids become 0 so every record yields a full three-part key and an item
                // bucket; 0 then acts as the wildcard slot the lookup falls back to.
                if (!item.EnterpriseId.HasValue) item.EnterpriseId = (double)0;
                if (!item.CustomerId.HasValue) item.CustomerId = (double)0;
                if (!item.ProductId.HasValue) item.ProductId = 0;
                if (!item.ItemId.HasValue)
                {
                    item.ItemId = 0;
                    item.PropertyInfoList = new List<ItemPropertyInfo>();
                }
                else
                {
                    // The extended-property string is parsed against the item id, then given
                    // property groups from the pool; lookups intersect against this grouped list.
                    item.PropertyInfoList = item.ItemExtProp.ItemExtPropToList(item.ItemId.Value);
                    item.PropertyInfoList = pvPool.SetPropertyGroup(item.PropertyInfoList);
                }
            }
            //构建字典
            DicForbidExpandInfo = list.GroupBy(p => GetForbidExpandKey(p.EnterpriseId, p.CustomerId, p.ProductId))
                .ToDictionary(p => p.Key,p=>p.GroupBy(q=>q.ItemId.Value).ToDictionary(q=>q.Key,q=>q.ToList()));
        }

        /// <summary>
        /// Nulls become 0, e.g. factory 5, no customer, product 12 gives "5|0|12"; passing 0 or
        /// null for a part yields the same key.
        /// </summary>
        protected string GetForbidExpandKey(double? factoryId,double? customerId,double? productId)
        {
            return $"{ factoryId ?? 0}{Separator}{customerId ?? 0}{Separator}{productId ?? 0}";
        }

        public virtual ForbidExpandInfo GetForbidExpandInfo(double? factoryId, double? customerId, double? productId, double itemId, List<ItemPropertyInfo> pvList)
        {
            if (pvList.IsNullOrEmpty()) pvList = new List<ItemPropertyInfo>();
            // Zero ids are turned into null so 0 and null take the same branches below; an id of 0
            // never counts as a specific factory, customer or product.
            if (factoryId.HasValue && factoryId.Value == 0) factoryId = default(double?);
            if (customerId.HasValue && customerId.Value == 0) customerId = default(double?);
            if (productId.HasValue && productId.Value == 0) productId = default(double?);
            //1、优先级顺序
            ForbidExpandInfo retInfo = null;
            string key = string.Empty;
            // Tier one needs both factory and customer. Each tier tries product with exact item,
            // product with item 0, no product with exact item, then no product with item 0.
            // Example: factory 5, customer 7, product 12, item 40 tries 5|7|12 item 40, 5|7|12
            // item 0, 5|7|0 item 40, 5|7|0 item 0.
            if (factoryId.HasValue && customerId.HasValue)
            {
                if (productId.HasValue)
                {
                    key = GetForbidExpandKey(factoryId, customerId, productId);
                    retInfo = GetForbidExpandInfo(key, itemId, pvList);
                }
                if (retInfo == null && productId.HasValue)
                {
                    key = GetForbidExpandKey(factoryId, customerId, productId);
                    retInfo = GetForbidExpandInfo(key, (double)0, pvList);
                }
                if (retInfo == null)
                {
                    key = GetForbidExpandKey(factoryId, customerId, null);
                    retInfo = GetForbidExpandInfo(key, itemId, pvList);
                }
                if (retInfo == null)
                {
                    key = GetForbidExpandKey(factoryId, customerId, null);
                    retInfo = GetForbidExpandInfo(key, (double)0, pvList);
                }
                if (retInfo != null) return retInfo;
            }
            //2、如果2已经往后移一级
            if (customerId.HasValue)
            {
                if (productId.HasValue)
                {
                    key = GetForbidExpandKey(0, customerId, productId);
                    retInfo = GetForbidExpandInfo(key, itemId, pvList);
                }
                if (retInfo == null && productId.HasValue)
                {
                    key = GetForbidExpandKey(0, customerId, productId);
                    retInfo = GetForbidExpandInfo(key, (double)0, pvList);
                }
                if (retInfo == null)
                {
                    key = GetForbidExpandKey(0, customerId, null);
                    retInfo = GetForbidExpandInfo(key, itemId, pvList);
                }
                if (retInfo == null)
                {
                    key = GetForbidExpandKey(0, customerId, null);
                    retInfo = GetForbidExpandInfo(key, (double)0, pvList);
                }
                if (retInfo != null) return retInfo;
            }
            //3、如果1已经往后移一级
            if (factoryId.HasValue)
            {
                if (productId.HasValue)
                {
                    key = GetForbidExpandKey(factoryId, 0, productId);
                    retInfo = GetForbidExpandInfo(key, itemId, pvList);
                }
                if (retInfo == null && productId.HasValue)
                {
                    key = GetForbidExpandKey(factoryId, 0, productId);
                    retInfo = GetForbidExpandInfo(key, 0, pvList);
                }
                if (retInfo == null)
                {
                    key = GetForbidExpandKey(factoryId, 0, null);
                    retInfo = GetForbidExpandInfo(key, itemId, pvList);
                }
                if (retInfo == null)
                {
                    key = GetForbidExpandKey(factoryId, 0, null);
                    retInfo = GetForbidExpandInfo(key, (double)0, pvList);
                }
                if (retInfo != null) return retInfo;
            }
            //4、如果1、2都移动了一级
            if (productId.HasValue)
            {
                key = GetForbidExpandKey(0, 0, productId);
                retInfo = GetForbidExpandInfo(key, itemId, pvList);
            }
            if (retInfo == null && productId.HasValue)
            {
                key = GetForbidExpandKey(0, 0, productId);
                retInfo = GetForbidExpandInfo(key, 0, pvList);
            }
            if (retInfo == null)
            {
                key = GetForbidExpandKey(0, 0, null);
                retInfo = GetForbidExpandInfo(key, itemId, pvList);
            }
            return retInfo;
        }

        protected virtual ForbidExpandInfo GetForbidExpandInfo(string key, double itemId, List<ItemPropertyInfo> pvList)
        {
            if (pvList.IsNullOrEmpty())
            {
                pvList = new List<ItemPropertyInfo>();
            }
            ForbidExpandInfo retInfo = null;
            Dictionary<double, List<ForbidExpandInfo>> dicItems = null;
            List<ForbidExpandInfo> lstInfo = null;
            // Count of distinct property groups in the caller's list, passed to
            // IntersectPropertyGroup for each candidate.
            var propertyGrpCount = pvList.GroupBy(p => p.PropertyGroup).Count();
            if (DicForbidExpandInfo.TryGetValue(key,out dicItems) && dicItems.TryGetValue(itemId,out lstInfo))
            {
                // Records without an item were stored under item 0 with empty property lists, so
                // the first one is taken unmatched; for a real item the first record passing
                // IntersectPropertyGroup wins, so DAO order decides ties.
                if (itemId == 0)
                {
                    retInfo = lstInfo.First();
                }
                else
                {
                    foreach (var item in lstInfo)
                    {
                        var bl = pvList.IntersectPropertyGroup(item.PropertyInfoList, propertyGrpCount);
                        if (bl)
                        {
                            retInfo = item;
                            break;
                        }
                    }
                }
            }
            return retInfo;
        }
    }
}
