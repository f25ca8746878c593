/*
 * Scheduled job: logs the current inventory organization and identity, then has the resolved
 * CurvedSluggishOnhandController run its alert routine, logging either completion or the exception
 * message.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.WMS.CurvedSluggish;
using System;

namespace CYVIVO.WMS.Job.CurvedOverWarning {
    [Job("曲丝超期预警通知Job", typeof(JobParameter))]
    public class CurvedOverWarningJob : JobBase {
        protected override void ExecuteJob(object param) {
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.Identity.Name));

            try {
                AppRuntime.Service.Resolve<CurvedSluggishOnhandController>().CurvedSluggishAlertPlug();
                AddLog($"曲丝超期预警通知Job !");
            } catch (Exception ex) {
                // The exception is logged by message only and not rethrown, so the job still
                // returns normally.
                AddLog($"曲丝超期预警通知Job执行失败，错误信息: {ex.Message}");
            }
        }
    }
}
