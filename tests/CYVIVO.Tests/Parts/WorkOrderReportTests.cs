/*
 * Checks that deleting one lawn report detail recomputes the dispatch task's report, OK, NG and
 * scrapped quantities from the reporting details that remain. Two details are linked to one task:
 * one finished and one sent to rework. After the first is deleted, the totals must equal the
 * second detail alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.WorkOrders;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 023 的草坪报工：删除草坪报工明细时，派工任务的报工、合格、不合格与报废数量按剩下的报工明细重算
    /// </summary>
    [Collection("DataTests")]
    public class WorkOrderReportTests
    {
        public WorkOrderReportTests()
        {
            PartTables.Migrate(typeof(ReportingDetail), typeof(DispatchTask), typeof(LawnWorkReportDetail), typeof(LawnWOProdNote), typeof(ProductNoteVolume));
        }

        [Fact]
        public void Deleting_a_lawn_detail_takes_its_report_out_of_all_the_task_totals()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The starting totals equal the sum of the two details below. Reported is 10 + 5 = 15,
            // OK is the finished 10, NG is the rework 5, and scrapped is 1 + 2 = 3.
            var task = new DispatchTask { No = "T" + tag, ReportQty = 15, OkQty = 10, NgQty = 5, ScrappedQty = 3 };
            RF.Save(task);
            // The hash is reduced modulo 100000000, made non-negative and shifted by one, so the
            // id falls between 1 and 100000000. The second detail takes the next id, so only the
            // first one matches the delete.
            var lawnDetailId = (double)Math.Abs(tag.GetHashCode() % 100000000) + 1;
            RF.Save(new ReportingDetail { DispatchTaskId = task.Id, LawnWorkReportDetailId = lawnDetailId, ReportingQty = 10, ScrappedQty = 1, InspectionResult = InspectionResult.Finish });
            RF.Save(new ReportingDetail { DispatchTaskId = task.Id, LawnWorkReportDetailId = lawnDetailId + 1, ReportingQty = 5, ScrappedQty = 2, InspectionResult = InspectionResult.Rework });

            AppRuntime.Service.Resolve<WorkOrderReportController>().DeleteReportingDetails(new List<double> { lawnDetailId });

            var after = RF.Query<DispatchTask>().Where(p => p.Id == task.Id).ToList().Single();
            // Removing the finished detail (10 reported, 1 scrapped) leaves only the rework
            // detail. The totals become 5 reported, 0 OK, 5 NG and 2 scrapped.
            Assert.Equal((5m, 0m, 5m, 2m), (after.ReportQty, after.OkQty, after.NgQty, after.ScrappedQty));
        }
    }
}
