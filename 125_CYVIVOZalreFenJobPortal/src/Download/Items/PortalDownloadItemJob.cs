/*
 * Downloads item master data from the portal. Under a lock keyed by the item staging type and the
 * inventory organization, it fills the staging table only when the flag is set. It then always
 * moves staged items into business tables and logs both results.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.ZalreFen.InfDataEntitys;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.ZalreFen.Potral.Download.Items;
using CYVIVO.ZalreFen.Job.Portal.Common;
using CYVIVO.Threading;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Helper;

namespace CYVIVO.ZalreFen.Job.Portal.Download.Items
{
    /// <summary>
    /// 门户物料数据下载作业
    /// </summary>
    [JobAttribute("门户物料下载", typeof(DLCommonParameter))]
    public class PortalDownloadItemJob : JobBase
    {
        /// <summary>
        /// 执行作业
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            // The key differs from the packing-rule job's by label and staging type, so the two
            // jobs never share a lock key.
            using (SyncLocker.Lock("门户物料下载-" + typeof(PotralItemInf).FullName + AppRuntime.InvOrg.ToString() + "!"))
            {
                // If the parameter is absent or of another type, staging is skipped.
                if ((param as DLCommonParameter)?.IsDownloadInf == true)
                {
                    var res = AppRuntime.Service.Resolve<PortalDbItemController>().DownloadToInf();
                    this.AddLog($"中间表结束下载，执行记录共{res.DataCount}条，执行成功{res.SuccessCount}条，执行失败{res.FailCount}条，开始执行时间为{res.BeginTime}，执行完成时间为{res.EndTime}");                    
                }
                // This step runs whether or not staging ran, so it works on whatever the staging
                // table already holds.
                var result = AppRuntime.Service.Resolve<PortalDbItemController>().DownloadItemInfToBusiness();
                this.AddLog(result);
            }
        }
    }
}
