using System;
using System.Collections.Generic;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// Substitution rule for one material, scoped by optional plant, customer and product; the pool
    /// sets missing scope values to 0 on load, so 0 marks "any".
    /// </summary>
    [Serializable]
    public class ItemRelpaceInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 工厂
        /// </summary>
        public double? PlantId { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId { get; set; }
        /// <summary>
        /// 产品
        /// </summary>
        public double? ProductId { get; set; }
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
        /// 最大项目数
        /// </summary>
        public int? MaxItemCount { get; set; }
        /// <summary>
        /// 最小项目数
        /// </summary>
        public bool IsMinItemCount { get; set; }
        /// <summary>
        /// 替换模式
        /// </summary>
        public ReplaceMode ReplaceMode { get; set; }
    }
}
