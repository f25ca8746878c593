/*
 * A scheduled job that calls PickupPlanController.DoUploadErp while holding a lock keyed by the
 * inventory organization, so runs for one organization are serialized, and logs the result.
 */
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Common.Schdules;

namespace CYVIVO.WMS.Receipt.Pickup.Jobs
{
    /// <summary>
    /// 送货计划上传ERP Job
    /// </summary>
    [Job("送货计划上传ERP", typeof(JobParameter))]
    public class PickupPlanUploadJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            using (SyncLocker.Lock("送货计划上传ERP" + AppRuntime.InvOrg + "!"))
            {
                var result = AppRuntime.Service.Resolve<PickupPlanController>().DoUploadErp();
                AddLog(result);
            }
        }
    }
}
