/*
 * Downloads packing-label data for delivery notices from the portal. Under a lock keyed by the
 * label staging type and the inventory organization, it can first refill the staging table. It
 * then moves staged labels into business tables and writes a localized completion message.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.ZalreFen.InfDataEntitys;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.ZalreFen.Potral.Download.Items;
using CYVIVO.ZalreFen.Job.Portal.Common;
using CYVIVO.Threading;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.ERPInterface.Common.Datas;

namespace CYVIVO.ZalreFen.Job.Portal.Download.PackingLabels
{
    /// <summary>
    /// 门户发货通知单标签数据下载作业
    /// </summary>
    [JobAttribute("门户标签查询下载", typeof(DLCommonParameter))]
    public class PortalDownloadPackingLabelJob : JobBase
    {
        /// <summary>
        /// 执行作业
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            // The lock covers both stages, so staging and transfer for one organization run inside
            // the same locked section.
            using (SyncLocker.Lock("门户标签查询下载-" + typeof(PortalPackingLabelInf).FullName + AppRuntime.InvOrg.ToString() + "!"))
            {
                // A null or differently typed parameter skips staging.
                if ((param as DLCommonParameter)?.IsDownloadInf == true)
                {
                    var res = AppRuntime.Service.Resolve<PortalDbPackingLabelController>().DownloadToInf();
                    this.AddLog($"中间表结束下载，执行记录共{res.DataCount}条，执行成功{res.SuccessCount}条，执行失败{res.FailCount}条，开始执行时间为{res.BeginTime}，执行完成时间为{res.EndTime}");                    
                }

                var result = AppRuntime.Service.Resolve<PortalDbPackingLabelController>().DownloadPortalPackingLabelInfToBusiness();
                // A null result ends the message with a full stop; otherwise a comma and the
                // result's Msg are added, all in the localized template.
                this.AddLog("业务表结束下载{0}".L10N().FormatArgs(result == null ? "。" : "，" + result.Msg));
            }
        }
    }
}
