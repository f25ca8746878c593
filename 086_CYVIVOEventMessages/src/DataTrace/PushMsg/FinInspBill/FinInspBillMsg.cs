using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.FinInspBill
{
    /// <summary>
    /// 成品检验单的推送消息
    /// </summary>
    [Serializable]
    public class FinInspBillMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 检验单Id
        /// </summary>
        public double BillId { get; set; }
    }
}
