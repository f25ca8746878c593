/*
 * Scheduled job that logs organization and identity, then calls
 * OnhandMoveController.OnhandMoveLawnAlertPlug.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.WMS.INV.Allocate;
using System;

namespace CYVIVO.WMS.Job.FinInAllocateWarning
{
    [Job("草坪备料库存转移单未及时执行预警Job", typeof(JobParameter))]
    public class OnhandMoveLawnWarningJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.Identity.Name));

            try
            {
                // OnhandMoveSilkWarningJob resolves this same controller type but calls
                // OnhandMoveSilkAlertPlug, so the two jobs differ only in which alert method runs.
                AppRuntime.Service.Resolve<OnhandMoveController>().OnhandMoveLawnAlertPlug();
                AddLog($"草坪备料库存转移单未及时执行预警Job !");
            }
            catch (Exception ex)
            {
                // Errors are logged by message and swallowed, so the job ends normally.
                AddLog($"草坪备料库存转移单未及时执行预警Job执行失败，错误信息: {ex.Message}");
            }
        }
    }
}
