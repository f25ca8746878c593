using CYVIVO.Items.ProductBoms.Models;
using System;
using System.Collections.Generic;
namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    /// <summary>
    /// Flat copy of a rule's matching fields, filled by the DAO projection; its property info list
    /// is left for callers to fill.
    /// </summary>
    [Serializable]
    public class LoadingAssignRuleEx
    {
        /// <summary>
        /// 获取或设置 工厂ID
        /// </summary>
        public double? FactoryId { get; set; }

        /// <summary>
        /// 获取或设置 产品机型ID
        /// </summary>
        public double? ProductModelId { get; set; }

        /// <summary>
        /// 获取或设置 物料ID
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 获取或设置 扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 获取或设置 扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 获取或设置 制程ID
        /// </summary>
        public double ProcessTechId { get; set; }

        /// <summary>
        /// 获取或设置 开始数量
        /// </summary>
        public decimal OrderQtyLower { get; set; }

        /// <summary>
        /// 获取或设置 结束数量
        /// </summary>
        public decimal OrderQtyUpper { get; set; }

        /// <summary>
        /// 获取或设置 周期(时)
        /// </summary>
        public decimal Cycle { get; set; }

        /// <summary>
        /// 属性列表
        /// </summary>
        public List<ItemPropertyInfo> ItemPropertyInfoList { get; set; }
    }
}
