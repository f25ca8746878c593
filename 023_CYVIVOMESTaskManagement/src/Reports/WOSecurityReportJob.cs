/*
 * Scheduled job that runs security information reporting for the current inventory organization
 * through WOSecurityController, then logs the organization and the summary the controller returns.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.MES.Securitys;
using CYVIVO.Services;
using CYVIVO.Threading;

namespace CYVIVO.MES.TaskManagement.Reports
{
    [Job("防伪信息报工", typeof(JobParameter))]
    public class WOSecurityReportJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // The lock key joins the organization with this job's type name, so runs for one
            // organization are serialized.
            using (SyncLocker.Lock("防伪信息报工-" + AppRuntime.InvOrg + typeof(WOSecurityReportJob).FullName + "!"))
            {
                AddLog($"当前组织[{AppRuntime.InvOrg}]\r\n;");
                var summary = AppRuntime.Service.Resolve<WOSecurityController>().WOSecurityReport();

                // An empty summary ends the message with a full stop, and otherwise a comma and
                // the summary follow.
                AddLog("防伪信息报工完成{0}".L10N().FormatArgs(summary.IsNullOrEmpty() ? "。" : "，" + summary));
            }
        }
    }
}
