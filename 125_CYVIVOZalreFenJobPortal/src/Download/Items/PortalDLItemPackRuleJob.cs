/*
 * Downloads item packing rules from the portal in two stages: first, if asked, into the staging
 * table, then from staging into business tables. Both stages run under one named lock, and each
 * stage's outcome goes to the job log.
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
    /// 门户物料包装规则下载作业
    /// </summary>
    [JobAttribute("门户物料包装规则下载", typeof(DLCommonParameter))]
    public class PortalDLItemPackRuleJob :JobBase
    {
        /// <summary>
        /// 执行作业
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            // The lock key joins a label, the staging entity's full type name and the current
            // inventory organization, so each organization has its own key. The lock is released
            // when the using block ends.
            using (SyncLocker.Lock("门户物料包装规则下载-" + typeof(PotralItemPackRuleInf).FullName + AppRuntime.InvOrg.ToString() + "!"))
            {
                // A null parameter, or one of another type, gives null here, which is not true, so
                // staging is skipped but the business step still runs.
                if ((param as DLCommonParameter)?.IsDownloadInf == true)
                {
                    var res = AppRuntime.Service.Resolve<PortalItemPackRuleController>().DownloadToInf();
                    this.AddLog($"中间表结束下载，执行记录共{res.DataCount}条，执行成功{res.SuccessCount}条，执行失败{res.FailCount}条，开始执行时间为{res.BeginTime}，执行完成时间为{res.EndTime}");                    
                }
                var result = AppRuntime.Service.Resolve<PortalItemPackRuleController>().DownloadItemPackRuleInfToBusiness();
                this.AddLog(result);
            }
        }
    }
}
