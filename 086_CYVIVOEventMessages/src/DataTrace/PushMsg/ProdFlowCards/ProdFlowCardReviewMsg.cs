using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards
{
    /// <summary>
    /// 生产流转卡复核的推送消息
    /// </summary>
    [Serializable]
    public class ProdFlowCardReviewMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 派工任务Id
        /// </summary>
        public double DispatchTaskId { get; set; }

        /// <summary>
        /// 复核人Id
        /// </summary>
        public double EmployeeId { get; set; }

        /// <summary>
        /// 是否验证单
        /// </summary>
        public bool IsYZD { get; set; }
    }
}
