using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord
{
    /// <summary>
    /// 老化记录的推送消息
    /// </summary>
    [Serializable]
    public class AgeingRecordMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 老化记录
        /// </summary>
        public List<AgeingRecordPairMsg> Msg { get; set; } = new List<AgeingRecordPairMsg>();
    }

    /// <summary>
    /// 一条老化记录
    /// </summary>
    [Serializable]
    public class AgeingRecordPairMsg
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 老化记录Id
        /// </summary>
        public double RecordId { get; set; }
    }
}
