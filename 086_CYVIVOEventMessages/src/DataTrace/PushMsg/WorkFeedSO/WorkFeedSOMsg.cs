using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.WorkFeedSO
{
    /// <summary>
    /// 生产领料单的推送消息
    /// </summary>
    [Serializable]
    public class WorkFeedSOMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 领料单Id
        /// </summary>
        public double WorkFeedSOId { get; set; }

        /// <summary>
        /// 领料签收人Id
        /// </summary>
        public double? ReceiveSignById { get; set; }

        /// <summary>
        /// 分配Id列表
        /// </summary>
        public List<string> AssignIds { get; set; } = new List<string>();
    }
}
