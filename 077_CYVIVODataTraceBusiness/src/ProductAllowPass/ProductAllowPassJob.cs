/*
 * Scheduled job that runs the release bill auto-approval through ProductAllowPassBillController
 * and writes its result to the job log.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.EventMessages;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WorkFlow.Base;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
    /// <summary>
    /// 放行审核单自动审核计划任务
    /// </summary>
    [Job("放行审核单自动审核", typeof(JobParameter))]
    public class ProductAllowPassJob : JobBase
    {
        /// <summary>
        /// 执行自动审核任务
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            // The lock key includes AppRuntime.InvOrg, so runs for the same InvOrg are serialized
            // while runs for other InvOrg values use different keys.
            using (SyncLocker.Lock(("放行审核单自动审核" + AppRuntime.InvOrg) + "!"))
            {
                var result = AppRuntime.Service.Resolve<ProductAllowPassBillController>().AutoPassAllowPassBill();
                AddLog(result);
            }
        }
    }
}
