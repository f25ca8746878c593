/*
 * Downloads purchase orders from the portal under a lock keyed per organization. If the staging
 * flag is set it first refreshes the staging table and logs the counts and times. It then moves
 * staged orders into business tables, passing on the portal flag from the parameter.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.ZalreFen.InfDataEntitys;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.ZalreFen.Job.Portal.Common;
using CYVIVO.ZalreFen.Potral.Download;
using CYVIVO.ZalreFen.Potral.Download.Items;

namespace CYVIVO.ZalreFen.Job.Portal.Download.Items
{
    /// <summary>
    /// 门户采购订单下载作业
    /// </summary>
    [JobAttribute("门户采购订单下载", typeof(PotalDLCommonParameter))]
    public class PortalDLPurchaseOrderJob : JobBase
    {
        /// <summary>
        /// 执行作业
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            using (SyncLocker.Lock("门户采购订单下载-" + typeof(PortalPOInf).FullName + AppRuntime.InvOrg.ToString() + "!"))
            {
                // A soft cast: if the parameter is missing or is not the portal type, p is null
                // and neither flag below is read as set.
                var p = param as PotalDLCommonParameter;
                if (p?.IsDownloadInf == true)
                {
                    var res = AppRuntime.Service.Resolve<PortalPOController>().DownloadPOToInf();
                    this.AddLog($"中间表结束下载，执行记录共{res.DataCount}条，执行成功{res.SuccessCount}条，执行失败{res.FailCount}条，开始执行时间为{res.BeginTime}，执行完成时间为{res.EndTime}");                    
                }

                // IsPortal gets a nullable value, null when p is null and the configured flag
                // otherwise.
                var result = AppRuntime.Service.Resolve<PortalPOController>().DownloadPortalPOInfToBusiness(IsPortal: p?.IsPotal);
                this.AddLog(result);
            }
        }
    }
}
