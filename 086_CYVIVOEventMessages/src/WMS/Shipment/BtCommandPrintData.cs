using System;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// Print data for an outbound label. Qty is decimal, so the print side must format fractional
    /// quantities. ItemId is a double, unlike the string ids in SoAssignData.
    /// </summary>
    [Serializable]
    public class BtCommandPrintData
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 出库单号
        /// </summary>
        public string SONo { get; set; }

        /// <summary>
        /// 工单编号
        /// </summary>
        public string WorkOrderNo { get; set; }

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
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManager { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 使用部门
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// 生产批号
        /// </summary>
        public string ProductBatch { get; set; }
    }
}
