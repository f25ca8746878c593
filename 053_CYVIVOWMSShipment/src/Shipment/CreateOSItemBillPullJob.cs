/*
 * Scheduled job that calls ShippingOrderController.CreatePullJob while holding a lock named for
 * the current inventory organization. It first logs the organization and identity, then logs
 * either success or the exception message.
 */
using CYVIVO.Common.Schdules;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Threading;
using System;

namespace CYVIVO.WMS.Shipment.Shipment
{
    [JobAttribute("委外用料清单拉式物料倒冲",typeof(CYVIVO.Common.Schdules.JobParameter))]
    public class CreateOSItemBillPullJob : CYVIVO.Common.Schdules.JobBase
    {
        /// <summary>
        /// 重写执行定时任务的方法
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            // The lock key includes AppRuntime.InvOrg, so runs for one organization are serialized
            // while different organizations do not block each other.
            using (SyncLocker.Lock("EVTATRO-委外用料清单拉式物料倒冲" + AppRuntime.InvOrg + "!"))
            {
                AddLog(string.Format("当前组织[{0}]，当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
                try
                {
                    AppRuntime.Service.Resolve<ShippingOrderController>().CreatePullJob();
                    AddLog("拉式物料倒冲执行成功 !");
                }
                catch (System.Exception ex)
                {
                    // The failure is logged and not rethrown, so ExecuteJob itself returns
                    // normally.
                    AddLog("拉式物料倒冲执行失败，错误信息: " + ex.Message);
                }
            }
        }
    }
}
