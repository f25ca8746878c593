/*
 * Scheduled job that runs the usage record auto-archive through
 * EquipUsageRecordController.AutoArchive and writes a success or failure line to the job log.
 */
using CYVIVO.Common.Schdules;
using Newtonsoft.Json;
using CYVIVO.ObjectModel;
using CYVIVO.Threading;

namespace CYVIVO.Equipments.EquipUsageRecords.Job
{
    [Job("设备使用记录自动存档调度", typeof(JobParameter))]
    public class EquipUsageRecordJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // The lock key includes AppRuntime.InvOrg, so runs with the same value are serialised;
            // a thrown exception is logged by its message and not rethrown.
            using (SyncLocker.Lock("设备使用记录自动存档调度-" + typeof(EquipUsageRecordJob).FullName + AppRuntime.InvOrg + "!"))
            {
                try
                {
                    AppRuntime.Service.Resolve<EquipUsageRecordController>().AutoArchive();
                    AddLog("调度执行成功。");
                }
                catch (System.Exception exc)
                {
                    AddLog("调度执行失败:原因：" + exc.Message);
                }
            }
        }
    }
}
