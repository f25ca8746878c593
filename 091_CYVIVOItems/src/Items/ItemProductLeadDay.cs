using System;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料提前期信息（计划运算用）
    /// </summary>
    [Serializable]
    public class ItemProductLeadDay
    {
        /// <summary>
        /// 物料 Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType Type { get; set; }

        /// <summary>
        /// 物料来源
        /// </summary>
        public ItemSourceType? ItemSourceType { get; set; }

        /// <summary>
        /// 产品机型 Id
        /// </summary>
        public double? ProductModelId { get; set; }

        /// <summary>
        /// 生产提前期（天）
        /// </summary>
        public int? ProductLeadDay { get; set; }

        /// <summary>
        /// 采购提前期（天）
        /// </summary>
        public int? PurchaseLeadTime { get; set; }
    }
}
