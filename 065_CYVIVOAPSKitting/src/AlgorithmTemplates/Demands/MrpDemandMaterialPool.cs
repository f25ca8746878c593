/*
 * Holds the material lines of all demands, grouped by the demand key that DemandInfo.GetKey and
 * DemandDetailInfo.GetDemandKey share. AddDemandDetailInfos appends lines under their keys. The
 * getters return one demand's lines, all lines, or all item ids. SetItemInfo fills item details
 * for the whole pool or for a given subset.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common;


using CYVIVO.APS.Common.Expressions;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Demands
{
    /// <summary>
    /// 需求物料池(需求BOM载入,用于获取需求齐套物料需求)
    /// </summary>
    public class MrpDemandMaterialPool
    {
        /// <summary>
        /// 需求Key與需求齊套物料信息的字典表 - Key为DemandInfo的 GetKey() 获取的值
        /// </summary>
        protected Dictionary<string, List<DemandDetailInfo>> DicDemandDetailInfo { get; set; }

		public MrpDemandMaterialPool()
		{
            
            this.DicDemandDetailInfo = new Dictionary<string, List<DemandDetailInfo>>();
        }

        public virtual void Load()
        {

        }

        /// <summary>
        /// Returns the stored list itself, so a caller's changes affect the pool. An unknown key
        /// gives a fresh empty list that is not stored.
        /// </summary>
        public virtual List<DemandDetailInfo> GetDemandDetailInfos(string key)
        {
            List<DemandDetailInfo> result = null;
            if (this.DicDemandDetailInfo.TryGetValue(key, out result))
            {
                return result;
            }
            return new List<DemandDetailInfo>();
        }

        /// <summary>
        /// 获取测定中所有的需求物料细项
        /// </summary>
        /// <returns></returns>
        public virtual List<DemandDetailInfo> GetAllDemandDetailInfos()
        {
            return this.DicDemandDetailInfo.Values.SelectMany(p => p).ToList();
        }

        /// <summary>
        /// 获取需求计算全局池中物料Id集合 - 记录了当前需求 齐套计算过程 所有的物料Id
        /// </summary>
        /// <returns></returns>
        public virtual List<double> GetAllDemandItemIds()
        {
            // Ids are not deduplicated: an item used by three lines appears three times.
            List<double> result = this.DicDemandDetailInfo.Values.SelectMany(p => p.Select(q => q.ItemId)).ToList();
            return result;
        }

        /// <summary>
        /// 新增需求项目信息(数据表载入)
        /// </summary>
        /// <param name="demandDetailInfos"></param>
        public virtual void AddDemandDetailInfos(List<DemandDetailInfo> demandDetailInfos)
        {
            if (demandDetailInfos.IsNullOrEmpty())
            {
                return;
            }

            // Lines are appended to any list already under the key, with no duplicate check, so
            // adding the same line twice stores it twice.
            var groupList = demandDetailInfos.GroupBy(p => p.GetDemandKey()).ToList();
            foreach (var group in groupList)
            {
                var key = group.Key;

                List<DemandDetailInfo> tempList = null;
                if (!this.DicDemandDetailInfo.TryGetValue(key, out tempList))
                {
                    tempList = new List<DemandDetailInfo>();
                    this.DicDemandDetailInfo.Add(key, tempList);
                }
                tempList.AddRange(group.ToList());
            }
        }

        /// <summary>
        /// 依据物料Id设置物料名称等详细属性 - 重写时 可以调用这个方法
        /// </summary>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo, List<DemandDetailInfo> demandDetails = null)
        {
            // A null argument means every line in the pool.
            if (demandDetails == null)
            {
                demandDetails = this.DicDemandDetailInfo.Values.SelectMany(p => p).ToList();
            }
            foreach (var demandDetail in demandDetails)
            {
                demandDetail.SetItemInfo(dicItemInfo);
            }
        }
    }
}
