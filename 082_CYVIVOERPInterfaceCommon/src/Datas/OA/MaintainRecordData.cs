using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Maintenance record returned by the OA approval flow. StartTime, EndTime and ModiTime are
    /// non-nullable, so any that are unset read as DateTime.MinValue.
    /// </summary>
    [Serializable]
    public class MaintainRecordData
    {
        /// <summary>
        /// 维修计划单号
        /// </summary>
        public string MaintenanceNo { get; set; }

        /// <summary>
        /// 保养状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 维修开工时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 维修完成时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string ModiBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModiTime { get; set; }

        /// <summary>
        /// OA流程编号
        /// </summary>
        public string OAID { get; set; }

        /// <summary>
        /// 审批人
        /// </summary>
        public string AuditCode { get; set; }
    }
}
