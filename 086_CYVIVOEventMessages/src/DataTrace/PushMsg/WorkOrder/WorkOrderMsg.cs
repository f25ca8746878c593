using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.WorkOrder
{
    /// <summary>
    /// 工单的推送消息
    /// </summary>
    [Serializable]
    public class WorkOrderMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }
    }
}
