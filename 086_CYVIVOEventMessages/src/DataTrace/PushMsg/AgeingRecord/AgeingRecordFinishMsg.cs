using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord
{
    /// <summary>
    /// 老化记录签核完成的推送消息
    /// </summary>
    [Serializable]
    public class AgeingRecordFinishMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 追溯主数据Id
        /// </summary>
        public double TraceMainDataId { get; set; }

        /// <summary>
        /// 签核人Id
        /// </summary>
        public double EmployeeId { get; set; }
    }
}
