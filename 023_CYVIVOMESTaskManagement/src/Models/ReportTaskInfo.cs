using System;

namespace CYVIVO.MES.TaskManagement.Models
{
    /// <summary>
    /// 任务单报工参数
    /// </summary>
    [Serializable]
    public class ReportTaskInfo
    {
        /// <summary>任务单Id</summary>
        public double TaskId { get; set; }
        /// <summary>工序Id</summary>
        public double? ProcessId { get; set; }
        /// <summary>工位Id</summary>
        public double? StationId { get; set; }
        /// <summary>工单Id</summary>
        public double WorkOrderId { get; set; }
        /// <summary>物料Id</summary>
        public double ItemId { get; set; }
        /// <summary>报工人Id</summary>
        public double? PrincipalId { get; set; }
        /// <summary>条码</summary>
        public string SN { get; set; }
        /// <summary>报工合格数</summary>
        public decimal ReportOkQty { get; set; }
        /// <summary>合格数</summary>
        public decimal OkQty { get; set; }
        /// <summary>报工不良数</summary>
        public decimal ReportNgQty { get; set; }
        /// <summary>不良数</summary>
        public decimal DefectQty { get; set; }
        /// <summary>工时</summary>
        public decimal Hour { get; set; }
    }
}
