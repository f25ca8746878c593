using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill
{
    /// <summary>
    /// 补料单的推送消息
    /// </summary>
    [Serializable]
    public class SupplyBillMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 补料单Id
        /// </summary>
        public double SupplyBillId { get; set; }
    }
}
