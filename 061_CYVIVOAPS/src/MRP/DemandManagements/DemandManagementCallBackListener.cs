/*
 * Subscribes to the kitting callback event so that each DemandCallBackEvent's demand list is
 * passed to DemandManagementService.UpdateRawMaterialDate; Start must run once before any event is
 * handled.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using System;

namespace CYVIVO.APS.MRP.DemandManagements
{
    using CYVIVO.Services;
    using CYVIVO.Events;

    /// <summary>
    /// 监听齐套回写事件，回写需求管理的预计齐套日期
    /// </summary>
    public class DemandManagementCallBackListener
    {
        public static readonly DemandManagementCallBackListener Instance = new DemandManagementCallBackListener();

        public void Start()
        {
            CallBackDemandManagement();
        }

        private void CallBackDemandManagement()
        {
            // The service is resolved inside the handler on each event, not once at Start, and the
            // shared Instance is the subscriber passed to the bus.
            AppRuntime.EventBus.Subscribe(this, new Action<DemandCallBackEvent>(e =>
            {
                AppRuntime.Service.Resolve<DemandManagementService>().UpdateRawMaterialDate(e.DemandInfoList);
            })
            );
        }
    }
}
