using System;
using System.Collections.Generic;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.Items.ProductBoms
{
    /// <summary>
    /// 产品BOM的父子关系：一个产品（含产品属性组）与它的一个子件
    /// </summary>
    [Serializable]
    public class ProductBomRelationViewModel
    {
        /// <summary>
        /// BOM明细 Id
        /// </summary>
        public double DetailId { get; set; }

        /// <summary>
        /// 产品BOM Id
        /// </summary>
        public double ProductBomId { get; set; }

        /// <summary>
        /// 产品（父件）Id
        /// </summary>
        public double ProductId { get; set; }

        /// <summary>
        /// 父件 Id（同产品 Id）
        /// </summary>
        public double? ParentId { get; set; }

        /// <summary>
        /// 产品扩展属性（“定义Id:值”以分号连接）
        /// </summary>
        public string ProductExtProp { get; set; }

        /// <summary>
        /// 产品扩展属性名称（“属性名:值”以分号连接）
        /// </summary>
        public string ProductExtPropName { get; set; }

        /// <summary>
        /// 产品扩展属性
        /// </summary>
        public List<ItemPropertyInfo> ProductPropertyInfoList { get; set; } = new List<ItemPropertyInfo>();

        /// <summary>
        /// 子件 Id
        /// </summary>
        public double? ChildItemId { get; set; }

        /// <summary>
        /// 子件编码
        /// </summary>
        public string ChildItemCode { get; set; }

        /// <summary>
        /// 子件名称
        /// </summary>
        public string ChildItemName { get; set; }

        /// <summary>
        /// 子件类型
        /// </summary>
        public ItemType? ChildType { get; set; }

        /// <summary>
        /// 子件来源
        /// </summary>
        public ItemSourceType? ChildItemSourceType { get; set; }

        /// <summary>
        /// 子件扩展属性（“定义Id:值”以分号连接）
        /// </summary>
        public string ChildItemExtProp { get; set; }

        /// <summary>
        /// 子件扩展属性名称（“属性名:值”以分号连接）
        /// </summary>
        public string ChildItemExtPropName { get; set; }

        /// <summary>
        /// 子件扩展属性
        /// </summary>
        public List<ItemPropertyInfo> ChildItemPropertyInfoList { get; set; } = new List<ItemPropertyInfo>();

        /// <summary>
        /// 单位用量
        /// </summary>
        public decimal? UnitQty { get; set; }

        /// <summary>
        /// 损耗率
        /// </summary>
        public decimal? LossRate { get; set; }

        /// <summary>
        /// 工段 Id
        /// </summary>
        public double? ProcessSegmentId { get; set; }
    }
}
