using System;
using CYVIVO.Common;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.WorkOrder
{
    /// <summary>
    /// 维修记录
    /// </summary>
    [Serializable]
    public class MaintenanceRecord
    {
        /// <summary>
        /// 修理类型代码（缺陷代码） （用于报工）
        /// </summary>
        public string RepairCategory { get; set; }

        /// <summary>
        /// 修理原因代码（缺陷位置代码）（用于报工）
        /// </summary>
        public string RepairReason { get; set; }

        /// <summary>
        /// 责任工序
        /// </summary>
        public string ResponsibleProcess { get; set; }

        /// <summary>
        /// 发起工序
        /// </summary>
        public string InitiatingProcess { get; set; }

        /// <summary>
        /// 返修类型
        /// </summary>
        public string RepairType { get; set; }

        /// <summary>
        /// 返修类型2
        /// </summary>
        public string RepairType2 { get; set; }

        /// <summary>
        /// 发起人id
        /// </summary>
        public int InitiatorId { get; set; }

        /// <summary>
        /// 发起人工号
        /// </summary>
        public string Initiator { get; set; }

        /// <summary>
        /// 发起时间
        /// </summary>
        public DateTime InitiationTime { get; set; }
    }
}
