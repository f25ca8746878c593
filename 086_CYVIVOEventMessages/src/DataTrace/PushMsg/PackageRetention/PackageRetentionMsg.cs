using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.PackageRetention
{
    /// <summary>
    /// 包装留档的推送消息
    /// </summary>
    [Serializable]
    public class PackageRetentionMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }
    }
}
