using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Alarm record from the OA side. SendDate is held as a string, not a DateTime, so any parsing
    /// is left to the consumer.
    /// </summary>
    [Serializable]
    public class AbnormalData
    {
        /// <summary>
        /// 公司
        /// </summary>
        public string Company { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public string SiteName { get; set; }
        /// <summary>
        /// 设备
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 告警类型
        /// </summary>
        public string AlarmType { get; set; }
        /// <summary>
        /// 事件类型
        /// </summary>
        public string EventType { get; set; }
        /// <summary>
        /// 发送日期
        /// </summary>
        public string SendDate { get; set; }
        /// <summary>
        /// 告警描述
        /// </summary>
        public string AlarmDes { get; set; }
        /// <summary>
        /// 实际恢复
        /// </summary>
        public string AlarmLive { get; set; }
        /// <summary>
        /// 确认状态
        /// </summary>
        public string CheckState { get; set; }
        /// <summary>
        /// MES接口
        /// </summary>
        public bool IsMes { get; set; }
    }
}
