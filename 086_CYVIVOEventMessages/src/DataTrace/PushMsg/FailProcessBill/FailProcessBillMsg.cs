using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.FailProcessBill
{
    /// <summary>
    /// 不合格品处理单的推送消息
    /// </summary>
    [Serializable]
    public class FailProcessBillMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 处理单Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 处理记录Id列表
        /// </summary>
        public List<double> DetailIdList { get; set; } = new List<double>();
    }
}
