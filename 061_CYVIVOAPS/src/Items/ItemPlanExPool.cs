/*
 * Caches plan records grouped by item so a default process route can be chosen in memory. Load
 * must run before GetDefaultRouteId, because the dictionary is only assigned there. Load expands
 * each record's extension property text into a list before grouping by ItemId. GetDefaultRouteId
 * then scans one item's records and returns the route of the first record whose properties
 * intersect the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.APS.Items.Models;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 资源池
    /// </summary>
    public class ItemPlanExPool
    {
        #region 属性

        /// <summary>
        /// 按物料分组的计划资料缓存数据
        /// </summary>
        protected Dictionary<double, List<ItemPlanExInfo>> DicItemPlanExInfo { get; set; }

        /// <summary>
        /// 获取计划资料控制器
        /// </summary>
        protected ItemPlanExController ItemPlanExCtrl { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemPlanExPool()
        { 
            ItemPlanExCtrl = AppRuntime.Service.Resolve<ItemPlanExController>();
        }

        /// <summary>
        /// 加载到缓存
        /// </summary>
        /// <param name="itemIds">物料Ids</param>
        public virtual void Load(List<double> itemIds = null) 
        {
            // A null itemIds is passed straight to the controller, which decides what that loads.
            var list = ItemPlanExCtrl.GetItemPlanExInfos(itemIds);
            //扩展属性分解
            foreach (var model in list)
            {
                // 解析物料1阶的扩展属性准备数据
                model.ExtPropInfoList = ItemPropertyExtension.ItemExtPropToList(model.ItemExtProp, model.ItemId);
            }
            // Each call replaces the whole dictionary, so records cached by an earlier Load are
            // dropped.
            DicItemPlanExInfo = list.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
        }

        /// <summary>
        /// 获取物料缺省的制程路线
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="itemPropertyInfoList">物料1阶的扩展属性准备数据</param>
        /// <returns>缺省的制程路线Id</returns>
        public virtual Double GetDefaultRouteId(Double itemId, List<ItemPropertyInfo> itemPropertyInfoList)
        {
            List<ItemPlanExInfo> lstPlanExInfo = null;
            if (DicItemPlanExInfo.TryGetValue(itemId, out lstPlanExInfo))
            {
                foreach (var model in lstPlanExInfo)
                {
                    // The first matching record in list order wins; later records for the same
                    // item are never examined.
                    if (ItemPropertyExtension.IntersectPropertyGroup(model.ExtPropInfoList, itemPropertyInfoList))
                    {
                        return model.ProcessTechRouteId;
                    }
                }
            }
            // Zero means the item has no cached records or none matched the given properties.
            return 0;
        }
    }
}
