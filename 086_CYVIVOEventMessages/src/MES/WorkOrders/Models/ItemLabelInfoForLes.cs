using System;

namespace CYVIVO.EventMessages.MES.WorkOrders.Models
{
    /// <summary>
    /// MES的料标信息视图
    /// </summary>
    [Serializable]
    public class ItemLabelInfoForLes
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 料标
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal RemainQty { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }
    }
}
