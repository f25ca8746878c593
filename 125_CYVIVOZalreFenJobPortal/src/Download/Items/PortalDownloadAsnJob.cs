/*
 * Downloads ASNs from the portal under a lock keyed per organization. If the staging flag is set
 * it first refreshes the staging table, then moves staged ASNs into business tables and logs each
 * stage. The portal flag from the parameter is passed to the business step.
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
    /// 门户ASN下载作业
    /// </summary>
    [JobAttribute("门户ASN下载", typeof(PotalDLCommonParameter))]
    public class PortalDownloadAsnJob : JobBase
    {
        /// <summary>
        /// 执行作业
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            // Key parts: label, the ASN staging type's full name, the inventory organization. Runs
            // for different organizations use different keys.
            using (SyncLocker.Lock("门户ASN下载-" + typeof(PortalAsnInf).FullName + AppRuntime.InvOrg.ToString() + "!"))
            {
                var p = param as PotalDLCommonParameter;
                // When p is null this reads null, not true, so only the business step runs.
                if (p?.IsDownloadInf == true)
                {
                    var res = AppRuntime.Service.Resolve<PortalAsnController>().DownloadAsnToInf();
                    this.AddLog($"中间表结束下载，执行记录共{res.DataCount}条，执行成功{res.SuccessCount}条，执行失败{res.FailCount}条，开始执行时间为{res.BeginTime}，执行完成时间为{res.EndTime}");                    
                }

                // IsPotal receives null when the parameter was not a PotalDLCommonParameter.
                var result = AppRuntime.Service.Resolve<PortalAsnController>().DownloadPortalAsnInfToBusiness(IsPotal: p?.IsPotal);
                this.AddLog(result);
            }
        }
    }
}
