/*
 * Scheduled job that logs organization and identity, then calls
 * OnhandMoveController.OnhandMoveSilkAlertPlug.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.WMS.INV.Allocate;
using System;

namespace CYVIVO.WMS.Job.FinInAllocateWarning
{
    [Job("草丝备料库存转移单未及时执行预警Job", typeof(JobParameter))]
    public class OnhandMoveSilkWarningJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.Identity.Name));

            try
            {
                // The same controller type as OnhandMoveLawnWarningJob, but this call runs its
                // other alert method.
                AppRuntime.Service.Resolve<OnhandMoveController>().OnhandMoveSilkAlertPlug();
                AddLog($"草丝备料库存转移单未及时执行预警Job !");
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; nothing is rethrown, so the run still
                // counts as completed.
                AddLog($"草丝备料库存转移单未及时执行预警Job执行失败，错误信息: {ex.Message}");
            }
        }
    }
}
