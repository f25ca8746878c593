using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 生产报检事件：据此创建成品检验单及其条码明细
    /// </summary>
    [Serializable]
    public class InspBillEvent
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 报检数量
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 生产（采集）日期
        /// </summary>
        public DateTime? CollectionDate { get; set; }

        /// <summary>
        /// 工厂Id
        /// </summary>
        public double? FactoryId { get; set; }

        /// <summary>
        /// 车间Id
        /// </summary>
        public double? ShopId { get; set; }

        /// <summary>
        /// 线体（资源）Id
        /// </summary>
        public double? ResourceId { get; set; }

        /// <summary>
        /// 产品Id
        /// </summary>
        public double ProductId { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 报检记录Id
        /// </summary>
        public double? InspLogId { get; set; }

        /// <summary>
        /// 报检单号
        /// </summary>
        public string InspNo { get; set; }

        /// <summary>
        /// 报检条码
        /// </summary>
        public List<ProductBarcodeInfo> Barcodes { get; set; } = new List<ProductBarcodeInfo>();
    }
}
