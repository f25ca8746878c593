using System;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 按标签查询物料标签的结果：物料、仓库与可用库存
    /// </summary>
    [Serializable]
    public class ItemLabelOutput
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName { get; set; }

        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvalibleQty { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal StorageQty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
    }

    /// <summary>
    /// 物料标签的剩余数量与状态
    /// </summary>
    [Serializable]
    public class ItemLabelRemainQtyData
    {
        /// <summary>
        /// 物料标签Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 标签号
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal RemainQty { get; set; }

        /// <summary>
        /// 物料标签状态
        /// </summary>
        public LabelStatus LabelStatus { get; set; }
    }
}
