/*
 * Stores forecast supplies keyed by GetKey and answers lookups over them. AddSupplyInfo keeps the
 * first supply for each key, and GetSupplyInfos returns every stored supply. The date-window
 * overload filters a per-item dictionary passed in by the caller instead of the stored one, which
 * lets Analysis pass its sorted, pre-grouped lists. SetItemInfo fills the item code and name on
 * either a given list or all stored supplies.
 */
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.LoadingAssignRules;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys
{
    [Serializable]
    [CYVIVO.Services.Service(FallbackType = typeof(ForecastSupplyPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ForecastSupplyPool
    {
        #region 属性字段
        /// <summary>
        /// 供应字典信息；Key-供应键，value-供应关系
        /// </summary>
        protected Dictionary<string, ForeSupplyInfo> DicSupplyInfo { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ForecastSupplyPool()
        {
            this.DicSupplyInfo = new Dictionary<string, ForeSupplyInfo>();
        }
        #endregion

        #region 获取供应数据
        /// <summary>
        /// 获取供应数据信息
        /// </summary>
        /// <returns></returns>
        /// <param name="supplyKey">供应信息的键</param>
        public virtual ForeSupplyInfo GetSupplyInfo(string supplyKey)
        {
            // An unknown key yields null rather than an exception.
            ForeSupplyInfo info = null;
            if (this.DicSupplyInfo.TryGetValue(supplyKey, out info))
            {
                return info;
            }

            return null;
        }

        /// <summary>
        /// 获取供应数据信息；根据给定的偏移日数和日期返回符合条件的供应数据信息
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <param name="forwardOffsetDays">查供应时的前偏移日数，为空则不限制前偏移</param>
        /// <param name="backwardOffsetDays">查供应时的后偏移日数，为空则不限制后偏移</param>
        /// <param name="requireDate">需求日期</param>
        /// <param name="dicSupply">供应池按物料分组字典</param>
        /// <returns></returns>
        public virtual List<ForeSupplyInfo> GetSupplyInfo(double itemId, int? forwardOffsetDays, int? backwardOffsetDays, DateTime requireDate, Dictionary<double, List<ForeSupplyInfo>> dicSupply)
        {
            // Never returns null: an item absent from dicSupply gives an empty list, and the
            // matching supplies keep dicSupply's list order.
            List<ForeSupplyInfo> result = new List<ForeSupplyInfo>();

            //筛选该物料的供应
            List<ForeSupplyInfo> lstValue = null;
            if (dicSupply.TryGetValue(itemId, out lstValue))
            {
                foreach (ForeSupplyInfo info in lstValue)
                {
                    //不满足前后偏移条件
                    bool isForwardOffset = forwardOffsetDays != null && info.SupplyDate.Date < requireDate.AddDays(-forwardOffsetDays.Value);
                    // Window example: with requireDate on day 10 at midnight, forwardOffsetDays 3
                    // and backwardOffsetDays 2 keep supplies dated day 7 to day 12 inclusive,
                    // while day 6 and day 13 fail. A null offset removes that bound.
                    bool isBackwardOffset = backwardOffsetDays != null && info.SupplyDate.Date > requireDate.AddDays(backwardOffsetDays.Value);
                    //剩余可供应数量小于等于0
                    bool isSupplyOffset = info.RemainSupplyQty <= 0;
                    // Supplies with RemainSupplyQty 0 or below are skipped too, including ones
                    // used up since dicSupply was built.
                    if (isForwardOffset || isBackwardOffset || isSupplyOffset)
                    {
                        continue;
                    }

                    // The result holds the same objects that are in dicSupply, so the caller's
                    // changes to AssignQty show wherever those objects are held.
                    result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取全部供应信息
        /// </summary>
        /// <returns></returns>
        public virtual List<ForeSupplyInfo> GetSupplyInfos()
        {
            // Each call returns a new list, but it holds the same supply objects.
            return this.DicSupplyInfo.Values.ToList();
        }

        /// <summary>
        /// 判断是否含有供应
        /// </summary>
        /// <returns></returns>
        public virtual bool HasSupply()
        {
            return this.DicSupplyInfo.Count > 0;
        }
        #endregion

        #region 添加供应数据
        /// <summary>
        /// 添加供应信息
        /// </summary>
        /// <param name="supplys"></param>
        public virtual void AddSupplyInfos(List<ForeSupplyInfo> supplys)
        {
            foreach (ForeSupplyInfo info in supplys)
            {
                this.AddSupplyInfo(info);
            }
        }

        /// <summary>
        /// 添加供应信息
        /// </summary>
        /// <param name="supply"></param>
        public virtual void AddSupplyInfo(ForeSupplyInfo supply)
        {
            // Null entries are ignored, and a key already present keeps its first supply; a later
            // one with that key is dropped without an error.
            if (supply == null)
            {
                return;
            }
            string supplyKey = supply.GetKey();
            if (!this.DicSupplyInfo.ContainsKey(supplyKey))
            {
                this.DicSupplyInfo.Add(supplyKey, supply);
            }
        }
        #endregion

        #region 给供应设置物料基础信息、BOM数据等
        /// <summary>
        /// 设置供应的物料基础数据
        /// </summary>
        /// <param name="dicItemInfo">物料基础数据字典</param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo, List<ForeSupplyInfo> supplys = null)
        {
            if (supplys == null)
            {
                // When no list is given, every stored supply is updated.
                supplys = this.DicSupplyInfo.Values.ToList();
            }
            foreach (ForeSupplyInfo info in supplys)
            {
                info.SetItemInfo(dicItemInfo);
            }
        }
        #endregion
    }
}
