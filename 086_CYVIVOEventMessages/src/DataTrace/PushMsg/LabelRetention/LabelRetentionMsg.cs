using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.LabelRetention
{
    /// <summary>
    /// 标签留档的推送消息
    /// </summary>
    [Serializable]
    public class LabelRetentionMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }
    }
}
