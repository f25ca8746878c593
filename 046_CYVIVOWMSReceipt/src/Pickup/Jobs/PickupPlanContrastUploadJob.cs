/*
 * A scheduled job that calls PickupPlanContrastController.DoUploadErp while holding a lock keyed
 * by the inventory organization, so runs for the same organization are serialized, and then logs
 * the returned result.
 */
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Common.Schdules;

namespace CYVIVO.WMS.Receipt.Pickup.Jobs
{
    /// <summary>
    /// 物料送货计划对照表上传ERP Job
    /// </summary>
    [Job("物料PMC上传ERP", typeof(JobParameter))]
    public class PickupPlanContrastUploadJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            using (SyncLocker.Lock("物料送货计划对照表上传ERP" + AppRuntime.InvOrg + "!"))
            {
                var result = AppRuntime.Service.Resolve<PickupPlanContrastController>().DoUploadErp();
                AddLog(result);
            }
        }
    }
}
