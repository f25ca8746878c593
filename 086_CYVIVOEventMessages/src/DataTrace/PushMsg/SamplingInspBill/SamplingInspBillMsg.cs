using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.SamplingInspBill
{
    /// <summary>
    /// 抽检单的推送消息
    /// </summary>
    [Serializable]
    public class SamplingInspBillMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 抽检单Id
        /// </summary>
        public double BillId { get; set; }
    }
}
