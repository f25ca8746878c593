using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 首件报检事件：据此创建首检单
    /// </summary>
    [Serializable]
    public class FirstInspBillEvent
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 报检数量
        /// </summary>
        public decimal? Qty { get; set; }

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
        /// 班组Id
        /// </summary>
        public double? WorkGroupId { get; set; }

        /// <summary>
        /// 采集（报检）时间
        /// </summary>
        public DateTime CollectionDate { get; set; }

        /// <summary>
        /// 报检记录Id
        /// </summary>
        public double? InspLogId { get; set; }

        /// <summary>
        /// 报检单号
        /// </summary>
        public string InspNo { get; set; }

        /// <summary>
        /// 工序Id
        /// </summary>
        public List<double> ProcessIdList { get; set; } = new List<double>();

        /// <summary>
        /// 首件条码
        /// </summary>
        public List<string> Barcodes { get; set; } = new List<string>();

        /// <summary>
        /// 生产通知单Id（草丝首件报检）
        /// </summary>
        public double? ProductionNoteId { get; set; }

        /// <summary>
        /// 客户简称
        /// </summary>
        public string CustShortName { get; set; }

        /// <summary>
        /// 草丝型号
        /// </summary>
        public string SilkModel { get; set; }

        /// <summary>
        /// 产品批次
        /// </summary>
        public string ProductBatch { get; set; }
    }
}
