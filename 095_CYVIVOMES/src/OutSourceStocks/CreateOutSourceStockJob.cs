/*
 * Runs outsourced stock-preparation generation as a scheduled job: under a per-organization lock
 * it logs the current organization and identity, has the resolved OutSourceStockController create
 * the documents, and logs success or the error message.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.Threading;
using System;

namespace CYVIVO.MES.OutSourceStocks
{
    [Job("委外备料单生成调度", typeof(JobParameter))]
    public class CreateOutSourceStockJob : CYVIVO.Common.Schdules.JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // The lock name includes AppRuntime.InvOrg, so overlapping runs for one organization
            // wait for each other; the using block releases the lock even when generation throws.
            using (SyncLocker.Lock("EVTATRO-委外备料单生成调度" + AppRuntime.InvOrg.ToString() + "!"))
            {
                this.AddLog(string.Format("当前组织[{0}]，当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
                try
                {
                    AppRuntime.Service.Resolve<MES.OutSourceStocks.OutSourceStockController>()
                        .CreateOutSourceStock();
                    this.AddLog("委外备料单生成调度执行成功 !");
                }
                catch (Exception ex)
                {
                    // Only the message is logged and the exception is not rethrown, so the job
                    // still returns normally after a failure.
                    this.AddLog("委外备料单生成调度执行失败，错误信息: " + ex.Message);
                }
            }
        }
    }
}
