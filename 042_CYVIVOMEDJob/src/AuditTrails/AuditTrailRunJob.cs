/*
 * Runs the audit trail scheduling as a job: it logs the current organization and identity,
 * resolves AuditTrailController, calls JobSetAuditTrail, then logs either success or the error.
 */
using CYVIVO.Common;
using CYVIVO.Common.Schdules;
using CYVIVO.MED.Core.AuditTrails;
using CYVIVO.Modules;
using CYVIVO.Services;
using System;

namespace CYVIVO.MED.Job.AuditTrails
{
    [Job("审计追踪执行Job,建议间隔时间设置为1天以上", typeof(JobParameter))]
    public class AuditTrailRunJob : JobBase
    {       

        protected override void ExecuteJob(object param)
        {
			AddLog(string.Format("当前组织[{0}]，当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));            

            try
            {                
                // 审计追踪调度
				AppRuntime.Service.Resolve<AuditTrailController>().JobSetAuditTrail();

                AddLog("审计追踪调度执行成功 !");
            }
            catch (Exception ex)
            {               
                // Only the exception message is logged and the exception is not rethrown, so
                // ExecuteJob returns normally even when scheduling fails.
                AddLog("审计追踪调度执行失败，错误信息: " + ex.Message);
            }
        }
	}
}
