/*
 * Scheduled job that logs organization and identity, then resolves DeliveryNoteController and runs
 * DeliveryNoteAlertPlug.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.Deliverys;
using System;

namespace CYVIVO.WMS.Job.DeliveryNoteWarning
{
    [Job("销售已拣配未过账预警提醒Job", typeof(JobParameter))]
    public class DeliveryNoteWarningJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.Identity.Name));

            try
            {
                // The controller is resolved fresh from the service container on each run, not
                // held in a field.
                AppRuntime.Service.Resolve<DeliveryNoteController>().DeliveryNoteAlertPlug();
                AddLog($"销售已拣配未过账预警提醒Job !");
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept, so the stack trace is lost and the scheduler sees no
                // failure.
                AddLog($"销售已拣配未过账预警提醒Job执行失败，错误信息: {ex.Message}");
            }
        }
    }
}
