using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn
{
    /// <summary>
    /// 退料单审核的推送消息
    /// </summary>
    [Serializable]
    public class RetAsnAuditMsg : DataSyncMsgBase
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
        /// 审核人Id
        /// </summary>
        public double EmployeeId { get; set; }
    }
}
