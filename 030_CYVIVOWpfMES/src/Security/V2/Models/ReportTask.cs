/*
 * Two data holders for reporting one scanned row. ReportTask pairs the WOSecurity row with the
 * work-order, process, station and identity ids, manufacture date, chosen equipment parameters and
 * poor quantity it is reported with. ReportTaskResult carries the row back with a success flag,
 * error text, returned UDI and elapsed time.
 */
using System;
using System.Collections.Generic;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WOSecuritys;

namespace CYVIVO.Wpf.MES.Security.V2.Models
{
    /// <summary>
    /// 报工任务项 — 对应数据行 + 工单快照 + 执行参数
    /// </summary>
    public class ReportTask
    {
        public WOSecurity Data { get; set; }
        public double WorkOrderId { get; set; }
        public string WorkOrderNo { get; set; }
        public double ProcessId { get; set; }
        public double StationId { get; set; }
        public double IdentityId { get; set; }
        public DateTime? ManufactureDate { get; set; }
        public List<ProcessEquipParamViewModel> SelectParams { get; set; }
        public decimal PoorQty { get; set; }
        public DateTime CreatedTime { get; set; }

        public ReportTask()
        {
            // This takes the local clock when the object is constructed, not when it is executed.
            // An object initializer runs after the constructor, so it can overwrite this value.
            CreatedTime = DateTime.Now;
        }
    }

    /// <summary>
    /// 报工任务结果
    /// </summary>
    public class ReportTaskResult
    {
        /// <summary>任务关联的数据行</summary>
        public WOSecurity Data { get; set; }

        /// <summary>报工是否成功</summary>
        public bool Success { get; set; }

        /// <summary>失败时的错误信息</summary>
        public string ErrorMessage { get; set; }

        /// <summary>成功时服务端返回的 UDI</summary>
        public string Udi { get; set; }

        public long ElapsedMs { get; set; }
    }
}
