/*
 * Holds every supply of a run in one dictionary keyed by supply type plus id, where the first
 * supply added for a key is kept. The quantity queries do not read that dictionary: they take a
 * caller-built item-to-supplies map and filter it by remaining quantity, supply date and property
 * match, or sum its free quantity.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys
{
    [Serializable]
    [Service(FallbackType = typeof(MrpSupplyPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class MrpSupplyPool
    {
        protected Dictionary<string, SupplyInfo> DicSupplyInfo { get; set; }

        public MrpSupplyPool()
        {
            this.DicSupplyInfo = new Dictionary<string, SupplyInfo>();
        }

        /// <summary>
        /// 载入供应
        /// </summary>
        public virtual void Load()
        {
        }

        /// <summary>
        /// 根据供应Key获取供应信息
        /// </summary>
        /// <param name="supplyKey"></param>
        /// <returns></returns>
        public virtual SupplyInfo GetSupplyInfo(string supplyKey)
        {
            SupplyInfo supplyInfo = null;
            // Returns null rather than throwing when the key is unknown.
            if (this.DicSupplyInfo.TryGetValue(supplyKey, out supplyInfo))
            {
                return supplyInfo;
            }
            return null;
        }

        /// <summary>
        /// 过滤供应信息
        /// </summary>
        /// <returns></returns>
        public virtual List<SupplyInfo> GetSupplyInfo(double itemId, List<ItemPropertyInfo> propertyInfoList, DateTime requireStartDate, Dictionary<double, List<SupplyInfo>> dicSupply)
        {
            //1、求交集
            List<SupplyInfo> filterSupplys = new List<SupplyInfo>();

            List<SupplyInfo> listSupply = null;
            // Only the supplied per-item map is searched; an item missing from it gives an empty
            // list.
            if (dicSupply.TryGetValue(itemId, out listSupply))
            {
                var nowDate = DateTime.Now.Date;
                // Past requirement dates are clamped to today's midnight. Example: with a
                // requirement date of yesterday, a supply dated today at 00:00 passes, but one
                // dated today at 10:00 is later than midnight and is skipped.
                if (requireStartDate < nowDate)
                {
                    requireStartDate = nowDate;
                }

                // The number of distinct property groups in the demand is passed to the
                // intersection check.
                int propertyCount = propertyInfoList.GroupBy(p => p.PropertyGroup).Count();
                foreach (var supply in listSupply)
                {
                    // Supplies with nothing left, or available only after the requirement date,
                    // are never offered.
                    if (supply.RemainSupplyQty <= 0 || supply.SupplyDate > requireStartDate)
                    {
                        continue;
                    }

                    bool isMatch = propertyInfoList.IntersectPropertyGroup(supply.PropertyInfoList, propertyCount);
                    if (isMatch)
                    {
                        filterSupplys.Add(supply);
                    }
                    else if (supply.ItemExtProp == "*")
                    {
                        filterSupplys.Add(supply);
                    }
                }
            }

            return filterSupplys;
        }

        /// <summary>
        /// 获取供应物料可用数量(不支持属性组关系)
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="dicSupply"></param>
        public virtual decimal GetSupplyItemQty(double itemId, Dictionary<double, List<SupplyInfo>> dicSupply)
        {
            List<SupplyInfo> listSupply = null;
            if (dicSupply.TryGetValue(itemId, out listSupply))
            {
                // Product-order supplies are left out, and no date or property filter applies.
                listSupply = listSupply.Where(x => x.SupplyType != SupplySourceType.ProductOrder).ToList();
                // Sums AvailableQty - AssignQty, so an over-assigned supply lowers the total.
                // Example: 100-30 and 50-60 give 70 + (-10) = 60.
                return listSupply.Sum(x => x.AvailableQty - x.AssignQty);
            }
            return 0;
        }

        /// <summary>
        /// 获取全部供应信息
        /// </summary>
        /// <returns></returns>
        public virtual List<SupplyInfo> GetSupplyInfos()
        {
            // A new list over the current values; adding supplies later does not change it.
            return DicSupplyInfo.Values.ToList();
        }

        /// <summary>
        /// 是否存在供应信息
        /// </summary>
        /// <returns></returns>
        public virtual bool HasSupply()
        {
            return this.DicSupplyInfo.Count > 0;
        }

        /// <summary>
        /// 添加供应信息
        /// </summary>
        /// <param name="supplys"></param>
        public virtual void AddSupplyInfos(List<SupplyInfo> supplys)
        {
            foreach (var supply in supplys)
            {
                AddSupplyInfo(supply);
            }
        }

        /// <summary>
        /// 添加供应信息
        /// </summary>
        /// <param name="supply"></param>
        public virtual void AddSupplyInfo(SupplyInfo supply)
        {
            string supplyKey = supply.GetKey();
            // A later supply with the same key is ignored, so its quantities never enter the pool.
            if (!DicSupplyInfo.ContainsKey(supplyKey))
            {
                DicSupplyInfo.Add(supplyKey, supply);
            }
        }

        /// <summary>
        /// 根据itemId获取SupplyInfo
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual List<SupplyInfo> GetSupplyInfosByItemId(List<double> itemIds)
        {
            // Scans every pooled supply and checks each one against the id list.
            var results = DicSupplyInfo.Values.Where(p => itemIds.Contains(p.ItemId)).ToList();
            return results;
        }

        /// <summary>
        /// 设置物料信息
        /// </summary>
        /// <param name="dicItemInfo"></param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo, List<SupplyInfo> supplys = null)
        {
            if (supplys == null)
            {
                // A null list means every supply in the pool; a supplied list may also hold
                // supplies that are not in the pool.
                supplys = DicSupplyInfo.Values.ToList();
            }

            foreach (var supply in supplys)
            {
                supply.SetItemInfo(dicItemInfo);
            }
        }
    }
}
