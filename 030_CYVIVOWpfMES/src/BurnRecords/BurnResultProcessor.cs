/*
 * Turns one burn-complete report into stored data and a readable outcome message. Process looks up
 * the pending burn record for the SN through BurnRecordController. Only a successful burn that has
 * a pending record produces a BurnRecord, a task report through TaskReportOne, and a pending
 * record marked as reported. Every path returns a localized message instead of throwing, including
 * the exception paths.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.BurnRecords;
using CYVIVO.MES.TaskManagement.Models;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Services;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    public static class BurnResultProcessor
    {
        public static string Process(string sn, bool success, string failMessage)
        {
            if (string.IsNullOrWhiteSpace(sn))
                return "收到烧写回传但未带SN，无法处理".L10N();

            try
            {
                var controller = AppRuntime.Service.Resolve<BurnRecordController>();
                var pending = controller.GetPendingBySn(sn);

                // Without a pending record nothing is saved, because the station, order and item
                // data for the new record come only from it.
                if (pending == null)
                {
                    return "SN [{0}] 收到烧写回传，但找不到待烧录记录，未入库".L10nFormat(sn);
                }

                // A failed burn leaves the pending record untouched and unreported.
                if (!success)
                {
                    return "SN [{0}] 烧写失败：{1}，未入库".L10nFormat(sn, failMessage);
                }

                var record = new BurnRecord
                {
                    WorkOrderId = pending.WorkOrderId,
                    ItemId = pending.ItemId,
                    Sn = sn,
                    StationId = pending.StationId,
                    OperatorById = pending.OperatorById,
                    OperateTime = DateTime.Now,
                    Brand = pending.Brand,
                    Model = pending.Model,
                    SaleArea = pending.SaleArea,
                    RegisterRequire = pending.RegisterRequire,
                    FilePackage = pending.FilePackage
                };

                // If this throws, the task report and the reported flag are both skipped and the
                // catch below builds the message.
                controller.SaveBurnRecord(record);

                var taskMsg = TaskReportOne(pending, sn);

                // The flag is set whether or not the task report succeeded, because TaskReportOne
                // turns its own failures into a message instead of throwing.
                pending.IsReported = true;
                RepositoryFactory.Save(pending);

                return taskMsg;
            }
            catch (Exception ex)
            {
                return "SN [{0}] 烧写回传处理失败：{1}".L10nFormat(sn, ex.Message);
            }
        }

        /// <summary>
        /// Reports exactly one good unit against the pending record's dispatch task. Without a
        /// DispatchTaskId the burn stays stored but is never reported.
        /// </summary>
        private static string TaskReportOne(BurnPendingRecord pending, string sn)
        {
            if (!pending.DispatchTaskId.HasValue)
                return "SN [{0}] 烧写成功并已入库（无任务单，未报工）".L10nFormat(sn);

            try
            {
                // A missing work order id or item id is sent as 0.
                var info = new ReportTaskInfo
                {
                    TaskId = pending.DispatchTaskId.Value,
                    ProcessId = pending.ProcessId,
                    StationId = pending.StationId,
                    WorkOrderId = pending.WorkOrderId ?? 0,
                    ItemId = pending.ItemId ?? 0,
                    PrincipalId = pending.OperatorById,
                    SN = sn,
                    ReportOkQty = 1,
                    OkQty = 1,
                    ReportNgQty = 0,
                    DefectQty = 0,
                    Hour = 0
                };

                var reportController = AppRuntime.Service.Resolve<ReportController>();
                var report = reportController.TaskReport(info, true, true, null, false);

                // A null result from TaskReport counts as a failed report, and the message tells
                // the operator to report it manually on the task report page.
                return report != null
                    ? "SN [{0}] 烧写成功，已入库并报工 1 个".L10nFormat(sn)
                    : "SN [{0}] 烧写成功已入库，但报工未成功，请到任务单报工页面补报".L10nFormat(sn);
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one, and otherwise the outer
                // one.
                var innerMsg = ex.InnerException?.Message ?? ex.Message;
                return "SN [{0}] 烧写成功已入库，但报工失败：{1}".L10nFormat(sn, innerMsg);
            }
        }
    }
}
