using System;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.Inspection
{
    /// <summary>
    /// Recheck event for an inspection; ProcessId may be null when no process applies.
    /// </summary>
    [Serializable]
    public class InspectionReCheckMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工序Id
        /// </summary>
        public double? ProcessId { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 操作人Id
        /// </summary>
        public double OperaterId { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Date { get; set; }
    }
}
