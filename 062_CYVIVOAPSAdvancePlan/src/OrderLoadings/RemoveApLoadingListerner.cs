/*
 * Shared singleton that, once Start is called, subscribes to remove-loading events on the event
 * bus. For each event, it deletes the order loadings for that event's process tech order ids.
 */
using System;
using CYVIVO.Services;
using CYVIVO.Core;

namespace CYVIVO.APS.AdvancePlan.OrderLoadings
{
    public class RemoveApLoadingListerner
    {
        public static readonly RemoveApLoadingListerner Instance = new RemoveApLoadingListerner();

        public void Start()
        {
            this.RemoveApLoading();
        }

        private void RemoveApLoading()
        {
            CYVIVO.AppRuntime.EventBus.Subscribe<MRP.DemandManagements.Events.RemoveLoadingEvent>(this, e => {
                AppRuntime.Service.Resolve<OrderLoadingController>().DeleteOrderLoading(e.ProcessTechOrderIds);
            });
        }
    }
}
