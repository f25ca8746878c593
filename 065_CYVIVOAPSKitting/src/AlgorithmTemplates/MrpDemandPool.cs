/*
 * Keeps the demands of an MRP calculation in a dictionary keyed by each demand's GetKey value, and
 * is registered as a service with a singleton lifestyle. Demands come in through AddDemandInfos or
 * AddDemandInfo. Callers then read one demand by key, all demands, or the distinct product ids.
 * SetItemInfo pushes a lead-day item dictionary into the demands. Load does nothing here and is
 * virtual so a subclass can fill the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates
{
    /// <summary>
    /// MRP计算需求池
    /// </summary>
    [Serializable]
    [Service(ServiceLifeStyle = ServiceLifeStyle.Singleton, FallbackType = typeof(MrpDemandPool))]
    public class MrpDemandPool
    {
        /// <summary>
        /// 需求
        /// </summary>
        protected Dictionary<string, DemandInfo> DicDemandInfo { set; get; }

 
        /// <summary>
        /// 构造函数
        /// </summary>
        public MrpDemandPool()
        {
            // The pool starts empty, so HasDemand is false until a demand is added.
            DicDemandInfo = new Dictionary<string, DemandInfo>();
        }

        /// <summary>
        /// 加载需求
        /// </summary>
        public virtual void Load()
        {
            
        }

        /// <summary>
        /// 获取单个需求
        /// </summary>
        /// <param name="key">需求单号</param>
        /// <returns>需求信息</returns>
        public virtual DemandInfo GetDemandInfo(string key)
        {
            DemandInfo value = null;

            // A key that is not in the pool gives null rather than an exception.
            if (DicDemandInfo.TryGetValue(key, out value))
                return value;

            return null;
        }

        /// <summary>
        /// 获取所有需求
        /// </summary>
        /// <returns></returns>
        public virtual List<DemandInfo> GetDemandInfos()
        {
            // The list is a new copy, so adding to it or removing from it leaves the pool
            // unchanged, but its DemandInfo objects are the pooled instances.
            return DicDemandInfo.Values.ToList();
        }

        public virtual bool HasDemand()
        {
           // HasDemand stays true once any demand is added, because nothing in this class removes
           // entries.
           return DicDemandInfo.Count > 0; 
        }

        /// <summary>
        /// 添加需求
        /// </summary>
        /// <param name="demands"></param>
        public virtual void AddDemandInfos(List<DemandInfo> demands)
        {
            // A null or empty list is a no-op.
            if (demands.IsNullOrEmpty()) return;
            
            foreach(var dItem in demands)
            {
                AddDemandInfo(dItem);
            }
        }

        public virtual void AddDemandInfo(DemandInfo demand)
        {
            var key = demand.GetKey();
            // The first demand for a key is kept and later ones with the same key are dropped
            // silently. For example, adding two demands whose GetKey both return "A" leaves only
            // the first.
            if (!DicDemandInfo.ContainsKey(key))
                DicDemandInfo.Add(key, demand);
        }


        /// <summary>
        /// 获得需求池物料id
        /// </summary> 
        /// <returns></returns>
        public List<double> GetAllDemandItemIds()
        {
            // Distinct removes repeated products: demands for products 5, 5 and 7 give [5, 7].
            return DicDemandInfo.Values.Select(p => p.ProductId).Distinct().ToList();
        }

        /// <summary>
        /// 设置物料提前期在计算中心批量获取物料并设置
        /// </summary>
        /// <param name="dicItemInfo"></param>
        /// <param name="demands"></param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo, List<DemandInfo> demands =null)
        {
            // When no list is passed, every pooled demand receives the item info.
            if(demands==null)
                demands = DicDemandInfo.Values.ToList();

            foreach (var demand in demands)
            { 
                demand.SetItemInfo(dicItemInfo);
            }
        }
    }
}
