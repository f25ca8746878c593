using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.WholePack
{
    /// <summary>
    /// 整包的推送消息
    /// </summary>
    [Serializable]
    public class WholePackMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 是否复核
        /// </summary>
        public bool IsReview { get; set; }

        /// <summary>
        /// 条码列表
        /// </summary>
        public List<string> BarcodeList { get; set; } = new List<string>();
    }
}
