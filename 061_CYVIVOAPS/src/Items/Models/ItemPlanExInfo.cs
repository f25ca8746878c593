using System;
using System.Collections.Generic;

using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.Items.Models
{
    /// <summary>
    /// 资源池缓存对象
    /// </summary>
    [Serializable]
    public class ItemPlanExInfo
    {
        /// <summary>
        /// 是否为默认
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// 制程路线
        /// </summary>
        public double ProcessTechRouteId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 物料1阶的扩展属性准备数据
        /// </summary>
        public List<ItemPropertyInfo> ExtPropInfoList { get; set; }
    }
}
