/*
 * Reports one burned unit as finished task output by filling a ReportTaskInfo and passing it to
 * ReportController.TaskReport.
 */
using CYVIVO.Logging;
using CYVIVO.MES.TaskManagement.Models;
using CYVIVO.MES.BurnRecords;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.TaskManagement.Reports
{
    public class BurnTaskReportService : IBurnTaskReport
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BurnTaskReportService));

        public bool ReportOne(double taskId, double? processId, double? stationId, double workOrderId, double itemId, double? principalId, string sn)
        {
            try
            {
                // Each call counts exactly one good unit: ReportOkQty and OkQty are 1,
                // ReportNgQty, DefectQty and Hour are 0, so reporting five serial numbers takes
                // five calls.
                var arg = new ReportTaskInfo
                {
                    TaskId = taskId,
                    ProcessId = processId,
                    StationId = stationId,
                    WorkOrderId = workOrderId,
                    ItemId = itemId,
                    PrincipalId = principalId,
                    SN = sn,
                    ReportOkQty = 1m,
                    OkQty = 1m,
                    ReportNgQty = 0m,
                    DefectQty = 0m,
                    Hour = 0m,
                };
                var result = AppRuntime.Service.Resolve<ReportController>().TaskReport(arg, true, true, null, false);
                // True only when TaskReport returns an object; an exception is logged with its
                // message and becomes false.
                return result != null;
            }
            catch (Exception ex)
            {
                Log.Error("烧录报工失败：" + ex.Message, ex);
                return false;
            }
        }
    }
}
