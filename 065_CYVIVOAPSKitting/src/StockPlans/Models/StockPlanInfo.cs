using CYVIVO.Items.ProductBoms.Models;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.StockPlans.Models
{
    /// <summary>
    /// Flat transport form of a stock plan with its attribute table and dated details.
    /// </summary>
    [Serializable]
    public class StockPlanInfo
    {
        /// <summary>
        /// Ids are double here and across the inventory code, so comparisons rely on exact stored
        /// values.
        /// </summary>
        public double ItemId { set; get; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp { set; get; }

        /// <summary>
        /// 扩展属性名
        /// </summary>
        public string ItemExtPropName { set; get; }

        /// <summary>
        /// 属性表
        /// </summary>
        public List<ItemPropertyInfo> PropertyInfoList { set; get; }

        /// <summary>
        /// 安全库存
        /// </summary>
        public decimal SafetyStock { set; get; }

        /// <summary>
        /// 最小库存
        /// </summary>
        public decimal MinStock { set; get; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<StockPlanDetailInfo> DetailList { set; get; }
    }
}
