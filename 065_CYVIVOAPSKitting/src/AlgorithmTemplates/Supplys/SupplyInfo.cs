using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys
{
    /// <summary>
    /// One unit of supply; AssignQty tracks how much has been handed to demand lines, and the key
    /// is type plus id.
    /// </summary>
    [Serializable]
    public class SupplyInfo
    {
        /// <summary>
        /// 供应ID（在来源中维持唯一性）
        /// </summary>
        public double SupplyId { get; set; }

        /// <summary>
        /// 供应类型
        /// </summary>
        [Expression("供应类型", 1, ExpressionConfig.Show | ExpressionConfig.Common)]
        public SupplySourceType SupplyType { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Expression("物料编码", 2)]
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Expression("物料名称", 3)]
        public string ItemName { get; set; }

        /// <summary>
        /// 可供应日期
        /// </summary>
        [Expression("可供应日期", 4, ExpressionConfig.Show | ExpressionConfig.Common)]
        public DateTime SupplyDate { get; set; }

        /// <summary>
        /// 可用库存
        /// </summary>
        public decimal AvailableQty { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Expression("仓库编码", 5)]
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public double? SupplierId { get; set; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Expression("供应商编码", 6)]
        public string SupplierCode { get; set; }

        /// <summary>
        /// 生产车间ID
        /// </summary>
        public double? WorkShopId { get; set; }

        /// <summary>
        /// 生产车间编码
        /// </summary>
        [Expression("车间编码", 7)]
        public string WorkShopCode { get; set; }

        /// <summary>
        /// 专属用
        /// </summary>
        public string SpecialNo { get; set; }

        /// <summary>
        /// 来源单据号
        /// </summary>
        [Expression("来源单号", 8)]
        public string SourceOrder { get; set; }

        /// <summary>
        /// 来源单据行
        /// </summary>
        public string SourceOrderLine { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public List<ItemPropertyInfo> PropertyInfoList { get; set; }

        /// <summary>
        /// 是否是补货建议
        /// </summary>
        public bool IsReplenish { get; protected set; }

        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AssignQty { get; set; }

        /// <summary>
        /// 剩余可用
        /// </summary>
        public decimal RemainSupplyQty
        {
            get
            {
                // Can go negative if AssignQty ever exceeds AvailableQty; the filters treat
                // anything at or below zero as used up.
                return this.AvailableQty - this.AssignQty;
            }
        }

        /// <summary>
        /// 物料属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 物料属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 分析之前的数量
        /// </summary>
        public decimal BeforeAnalysisQty { get; set; }

        /// <summary>
        /// 分析之后的数量
        /// </summary>
        public decimal AfterAnalysisQty { get; set; }

        /// <summary>
        /// Set when the supply takes part in a supply-demand relation.
        /// </summary>
        public bool IsFilterRange { get; set; }

        /// <summary>
        /// 标化BOMId(来自BOM替换专用)
        /// </summary>
        public double? ProductBomId { get; set; }

        public SupplyInfo(bool isPreAssign = false)
        {
            IsReplenish = isPreAssign;
            // Starts empty so property matching and style strings never see a null list.
            PropertyInfoList = new List<ItemPropertyInfo>();
        }

        /// <summary>
        /// 供应类型+Id
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            // The id is unique only within its source, so the numeric supply type is prefixed; for
            // example type 3 with id 1005 gives "3|1005".
            string key = ((int)SupplyType).ToString() + "|" + SupplyId.ToString();
            return key;
        }

        /// <summary>
        /// 获取物料属性
        /// </summary>
        /// <returns></returns>
        public string GetItemStyle()
        {
            // Item id and property string joined by ";", so supplies of the same item with
            // different properties get different styles.
            return String.Join(";", this.ItemId, this.PropertyInfoList.ToItemPropertyString());
        }

        /// <summary>
        /// 判断属性是否匹配
        /// </summary>
        /// <param name="propertyInfoList"></param>
        /// <returns></returns>
        public bool IsSameItem(double itemId, List<ItemPropertyInfo> propertyInfoList)
        {
            // Unlike the pool filter, no group count is passed and the "*" wildcard is not
            // honoured here.
            return this.ItemId == itemId && propertyInfoList.IntersectPropertyGroup(this.PropertyInfoList);
        }

        /// <summary>
        /// 设置物料编码和物料名称
        /// </summary>
        /// <param name="dicItemInfo"></param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo)
        {
            ItemProductLeadDay itemInfo = null;
            // Items missing from the dictionary keep their current code and name.
            if (dicItemInfo.TryGetValue(this.ItemId, out itemInfo))
            {
                this.ItemCode = itemInfo.Code;
                this.ItemName = itemInfo.Name;
            }
        }
    }
}
