using System;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Resources;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// One substitute material under a rule, linked by ItemReplaceId.
    /// </summary>
    [Serializable]
    public class ItemReplaceDetailInfo
    {
        /// <summary>
        /// 物料替代主键
        /// </summary>
        public double ItemReplaceId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料配置属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 物料配置属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 属性列表
        /// </summary>
        public List<ItemPropertyInfo> PropertyInfoList { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Prority { get; set; }
        /// <summary>
        /// 替代率
        /// </summary>
        public decimal ReplaceRate { get; set; }
    }
}
