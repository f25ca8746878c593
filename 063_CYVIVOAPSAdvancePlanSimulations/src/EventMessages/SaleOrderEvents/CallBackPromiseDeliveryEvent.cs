/*
 * Defines a serializable event that carries sales order lines back with their promise delivery
 * dates; each line is identified by its order code and line number.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.APS.SaleOrderEvents
{
    /// <summary>
    /// 回写销售订单承诺交期的事件
    /// </summary>
    [Serializable]
    public class CallBackPromiseDeliveryEvent
    {
        /// <summary>
        /// Starts as an empty list, so a new event can be filled without creating the list first.
        /// </summary>
        public List<CallBackPromiseDeliveryInfo> InfoList { get; set; } = new List<CallBackPromiseDeliveryInfo>();
    }

    /// <summary>
    /// 销售订单行的承诺交期
    /// </summary>
    [Serializable]
    public class CallBackPromiseDeliveryInfo
    {
        /// <summary>
        /// 销售订单号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// Nullable, so a line can be sent without a date.
        /// </summary>
        public DateTime? PromiseDelivery { get; set; }
    }
}
