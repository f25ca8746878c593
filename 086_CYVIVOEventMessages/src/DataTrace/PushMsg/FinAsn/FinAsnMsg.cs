using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.FinAsn
{
    /// <summary>
    /// 成品入库通知单的推送消息
    /// </summary>
    [Serializable]
    public class FinAsnMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 入库通知单Id
        /// </summary>
        public double AsnId { get; set; }
    }
}
