using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards
{
    /// <summary>
    /// 生产流转卡完成的推送消息
    /// </summary>
    [Serializable]
    public class ProdFlowCardFinishMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 生产负责人Id
        /// </summary>
        public double EmployeeId { get; set; }
    }
}
