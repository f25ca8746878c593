using System;

namespace CYVIVO.EventMessages.WMS.Shipment.Data
{
    /// <summary>
    /// 物料接收标签信息
    /// </summary>
    [Serializable]
    public class ReceiveLabelInfo
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string Label { get; set; }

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
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 物料类型
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 工厂Id
        /// </summary>
        public double? FactoryId { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WorkOrderId { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据明细Id
        /// </summary>
        public double BillDtlId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public double ResourceId { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// 接收仓库
        /// </summary>
        public string ReceiveWarehouseName { get; set; }

        /// <summary>
        /// 接收库位
        /// </summary>
        public string ReceiveStorageLocationName { get; set; }

        /// <summary>
        /// 出库单号
        /// </summary>
        public string SoNo { get; set; }

        /// <summary>
        /// 出库单行号
        /// </summary>
        public string soLineNo { get; set; }

        /// <summary>
        /// 接收人Id
        /// </summary>
        public double ReceiveBy { get; set; }

        /// <summary>
        /// 接收类型：0 领料，1 补料
        /// </summary>
        public int ReceiveType { get; set; }

        /// <summary>
        /// 结果
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
    }
}
