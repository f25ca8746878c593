using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 盲收：扫描物料的相关信息
    /// </summary>
    [Serializable]
    public class ScanItemData
    {
        /// <summary>
        /// 采购订单明细Id
        /// </summary>
        public double? PODetailId { get; set; }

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
        /// 是否序列号物料
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否批次物料
        /// </summary>
        public bool IsBatch { get; set; }

        /// <summary>
        /// 序列号包装数量（默认序列号包装规则明细的数量）
        /// </summary>
        public decimal SerialQty { get; set; }
    }
}
