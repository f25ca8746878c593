using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.Inspection
{
    /// <summary>
    /// 检测记录的推送消息
    /// </summary>
    [Serializable]
    public class InspectionMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 工序Id
        /// </summary>
        public double? ProcessId { get; set; }

        /// <summary>
        /// 操作人Id
        /// </summary>
        public double OperaterId { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 检测明细
        /// </summary>
        public List<InspectionDetailMsg> DetailList { get; set; } = new List<InspectionDetailMsg>();
    }

    /// <summary>
    /// 检测明细
    /// </summary>
    [Serializable]
    public class InspectionDetailMsg
    {
        /// <summary>
        /// 检测项目
        /// </summary>
        public string InspectName { get; set; }

        /// <summary>
        /// 检测设备编码
        /// </summary>
        public string CheckEquipCodes { get; set; }

        /// <summary>
        /// 检测设备名称
        /// </summary>
        public string CheckEquipNames { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 关联序列号
        /// </summary>
        public string LinkSn { get; set; }

        /// <summary>
        /// 检测依据
        /// </summary>
        public string InspectionBasis { get; set; }

        /// <summary>
        /// 检测值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 检测结果
        /// </summary>
        public string InspectionResult { get; set; }

        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode { get; set; }
    }
}
