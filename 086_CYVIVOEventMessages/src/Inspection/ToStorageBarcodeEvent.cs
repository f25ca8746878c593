using System;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 单条码入库消息
    /// </summary>
    [Serializable]
    public class ToStorageBarcodeEvent
    {
        /// <summary>
        /// 工单标识
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 采集时间
        /// </summary>
        public DateTime CollectionDate { get; set; }

        /// <summary>
        /// 父条码
        /// </summary>
        public string ParentNo { get; set; }
    }
}
