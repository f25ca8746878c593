/*
 * Carries the data needed to create one finished-goods inspection bill: work order, item,
 * workshop, line, quantity and AsnId.
 */
using System;

namespace CYVIVO.PQC.FinInspBills
{
    /// <summary>
    /// 生成成品检验单的信息（每条生成一张单）
    /// </summary>
    [Serializable]
    public class FinInspBillCreateInfo
    {
        public double? WorkOrderId { get; set; }
        public double ItemId { get; set; }
        public double? WorkShopId { get; set; }
        /// <summary>产线</summary>
        public double? ResourceId { get; set; }
        public decimal? Qty { get; set; }
        public double AsnId { get; set; }
    }
}
