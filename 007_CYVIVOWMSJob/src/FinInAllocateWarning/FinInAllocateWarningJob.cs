/*
 * Scheduled job that logs organization and identity, then resolves FinInAllocateController and
 * runs FinInAllocateAlertPlug.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.WMS.INV.Allocate;
using System;

namespace CYVIVO.WMS.Job.FinInAllocateWarning
{
    [Job("草坪合格入库未及时上架预警Job", typeof(JobParameter))]
    public class FinInAllocateWarningJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.Identity.Name));

            try
            {
                // All alert logic lives in the controller; this job only triggers it and records
                // the outcome.
                AppRuntime.Service.Resolve<FinInAllocateController>().FinInAllocateAlertPlug();
                AddLog($"草坪合格入库未及时上架预警Job !");
            }
            catch (Exception ex)
            {
                // The failure is caught and logged here, so no exception leaves ExecuteJob.
                AddLog($"草坪合格入库未及时上架预警Job执行失败，错误信息: {ex.Message}");
            }
        }
    }
}
