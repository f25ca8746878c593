/*
 * Scheduled job that generates stock snapshot records by resolving a controller from the service
 * container and passing it the job's start time, rewrapping any failure as a validation exception.
 */
using System;
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Job.MonthlyBalance
{
    [Job("库存快照执行Job", typeof(CYVIVO.Common.Schdules.JobParameter))]
    public class StockSnapshotOnhandRunJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // Captured once so generation and the log line share one timestamp.
            var startAt = DateTime.Now;
            try
            {
                var sc = AppRuntime.Service.Resolve<PackingLabelExController>();
                sc.GenerateStockSnapshotOnhands(startAt);
            }
            catch (System.Exception ex)
            {
                // Carries only the original message text into the new exception.
                throw new CYVIVO.Domain.Validation.ValidationException("执行库存快照调度出现异常:{0}".L10nFormat(ex.Message));
            }
            finally
            {
                // Runs whether or not generation succeeded.
                this.AddLog("库存快照:{0}已生成。".L10nFormat(startAt.ToString()));
            }
        }
    }
}
