using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn
{
    /// <summary>
    /// 退料单的推送消息
    /// </summary>
    [Serializable]
    public class RetAsnMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 退料单Id
        /// </summary>
        public double AsnId { get; set; }

        /// <summary>
        /// 操作人Id
        /// </summary>
        public double EmployeeId { get; set; }
    }
}
