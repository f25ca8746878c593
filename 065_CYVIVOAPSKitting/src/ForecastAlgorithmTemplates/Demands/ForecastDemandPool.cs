/*
 * Holds forecast demands keyed by ForeDemandInfo.GetKey, which is built from the demand type, Id
 * and ItemId. Demands enter through AddDemandInfos or AddDemandInfo, where the first one stored
 * for a key wins. They are read back by key, as a list, or as distinct item Ids, and SetItemInfo
 * refreshes item details on stored or given demands. The dictionary is the only state, and the
 * constructor creates it empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands
{
    /// <summary>
    /// 预测需求池
    /// </summary>
    [Service(FallbackType = typeof(ForecastDemandPool), ServiceLifeStyle = ServiceLifeStyle.Hybrid)]
    [Serializable]
    public class ForecastDemandPool
    {
        #region Properties

        /// <summary>
        /// 需求信息字典
        /// </summary>
        protected Dictionary<string, ForeDemandInfo> DicDemandInfo { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// 预测需求池
        /// </summary>
        public ForecastDemandPool() => DicDemandInfo = new Dictionary<string, ForeDemandInfo>();

        #endregion Constructors

        #region Methods

        /// <summary>
        /// 获取预测需求信息
        /// </summary>
        /// <param name="key">预测需求键值</param>
        /// <returns>预测需求信息</returns>
        public virtual ForeDemandInfo GetDemandInfo(String key)
        {
            // A missing key returns null instead of throwing, so callers have to check the result.
            ForeDemandInfo foreDemandInfo = null;
            if (DicDemandInfo.TryGetValue(key, out foreDemandInfo))
            {
                return foreDemandInfo;
            }
            return null;
        }

        /// <summary>
        /// 获取预测需求信息列表 
        /// </summary>
        /// <returns>预测需求信息列表</returns>
        public virtual List<ForeDemandInfo> GetDemandInfos() => DicDemandInfo.Values.ToList();

        /// <summary>
        /// 是否存在需求
        /// </summary>
        public virtual bool HasDemand() => DicDemandInfo.Count > 0;

        /// <summary>
        /// 添加预测需求集合
        /// </summary>
        /// <param name="demands">预测需求信息集合</param>
        public virtual void AddDemandInfos(List<ForeDemandInfo> demands)
        {
            // Null or empty input adds nothing.
            if (demands.IsNullOrEmpty())
            {
                return;
            }
            foreach (ForeDemandInfo info in demands)
            {
                AddDemandInfo(info);
            }
        }

        /// <summary>
        /// 添加预测需求信息
        /// </summary>
        /// <param name="demand">预测需求</param>
        public virtual void AddDemandInfo(ForeDemandInfo demand)
        {
            // A null demand is skipped without error.
            if (demand != null)
            {
                // The key joins the int DemandType, the Id and the ItemId with '|', so type 1, Id
                // 42 and ItemId 7 give "1|42|7". A second demand with that key is ignored, not
                // merged and not replaced.
                string key = demand.GetKey();
                if (!DicDemandInfo.ContainsKey(key))
                {
                    DicDemandInfo.Add(key, demand);
                }
            }
        }

        /// <summary>
        /// 获取所有需求产品Id
        /// </summary>
        /// <returns>产品Id列表</returns>
        public List<double> GetAllDemandProductIds() => DicDemandInfo.Values.Select(p => p.ItemId).Distinct().ToList();

        /// <summary>
        /// 设置产品信息
        /// </summary>
        /// <param name="dicItemInfo">产品映射字典</param>
        /// <param name="demands">需求信息列表</param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo, List<ForeDemandInfo> demands = null)
        {
            // With no list, every stored demand is updated. With a list, only those demands are
            // updated, whether or not they are stored in the pool.
            if (demands == null)
            {
                demands = DicDemandInfo.Values.ToList();
            }
            foreach (ForeDemandInfo demand in demands)
            {
                demand.SetItemInfo(dicItemInfo);
            }
        }

        #endregion Methods
    }
}
