/*
 * Scheduled job that runs the part pull through ReportController and logs the outcome.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Threading;

namespace CYVIVO.MES.TaskManagement.WorkOrders.Jobs
{
    [Job("配件拉动调度", typeof(JobParameter))]
    public class PartPullJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // The lock key includes AppRuntime.InvOrg, so overlapping runs are serialized per
            // InvOrg value.
            using (SyncLocker.Lock(@"EVTATRO-配件拉动调度" + AppRuntime.InvOrg + "!"))//防止重复请求2次
            {
                string message = AppRuntime.Service.Resolve<ReportController>().PartPull();
                // An empty message means success; any text is logged as the failure reason.
                AddLog(message.IsNotEmpty() ? "配件拉动调度失败：" + message : "配件拉动调度成功！");
            }
        }
    }
}
