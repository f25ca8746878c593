using System;

namespace CYVIVO.QMS.ApiModel.WorkOrder
{
    /// <summary>
    /// 生产任务单Api模型
    /// </summary>
    [Serializable]
    public class WorkOrderInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 生产任务单编码
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 产线Id
        /// </summary>
        public double? LineId { get; set; }

        /// <summary>
        /// 产线名称
        /// </summary>
        public string LineName { get; set; }

        /// <summary>
        /// 车间Id
        /// </summary>
        public double? WorkShopId { get; set; }

        /// <summary>
        /// 车间名称
        /// </summary>
        public string WorkShopName { get; set; }
    }
}
