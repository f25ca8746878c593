/*
 * Connects event-bus messages to OutboundBillController operations. Once Start runs, each
 * subscribed event type is handled by resolving the controller from the service container and
 * calling the matching method with the event. The controller is resolved again for every message
 * rather than being held. The quality-exception submit handler filters by source before it
 * dispatches.
 */
using CYVIVO.EventMessages.OQC;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.QMS.QualityExceptions.Lawns;
using CYVIVO.OQC.OutboundBills;

namespace CYVIVO.OQC.Events
{
    public class OutboundBillEventListener
    {
        /// <summary>
        /// Shared listener instance. Its handlers exist only after Start has been called on it, and
        /// each subscription passes this as the subscriber.
        /// </summary>
        public static readonly OutboundBillEventListener Instance = new OutboundBillEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe<OutboundBillEvent>(this, e => AppRuntime.Service.Resolve<OutboundBillController>().CreateOutboundBill(e));
            AppRuntime.EventBus.Subscribe<OutboundBillAndDetailEvent>(this, e => AppRuntime.Service.Resolve<OutboundBillController>().CreateOutboundBillAndDetail(e));
            AppRuntime.EventBus.Subscribe<OutboundBillIsExtraPumpingEvent>(this, e => AppRuntime.Service.Resolve<OutboundBillController>().CreateOutboundBillIsExtraPumping(e));
            AppRuntime.EventBus.Subscribe<OutboundBillAndDetail2Event>(this, e => AppRuntime.Service.Resolve<OutboundBillController>().CreateOutboundBillAndDetail2(e));
            AppRuntime.EventBus.Subscribe<SetOutboundBillStateEvent>(this, e => AppRuntime.Service.Resolve<OutboundBillController>().SetOutboundBillState(e));
            AppRuntime.EventBus.Subscribe<OutboundBillSaleRetAsnEvent>(this, e => AppRuntime.Service.Resolve<OutboundBillController>().CreateOutboundBillSaleRetAsn(e));
            AppRuntime.EventBus.Subscribe<QualityExceptionLawnSubmitEvent>(this, e =>
            {
                // SourceType is cast to LawmSource before the comparisons. An NGSaleRetTask source
                // passes both checks, so it gets UpdateProcessMode first and then
                // UpdateProcessMode4CustomerReturn.
                var source = (LawmSource)e.SourceType;
                if (source == LawmSource.OutqualityUnqualified
                    || source == LawmSource.NGSaleRetTask
                    || source == LawmSource.TaskOOB)
                {
                    AppRuntime.Service.Resolve<OutboundBillController>().UpdateProcessMode(e);
                }

                if (source == LawmSource.NGSaleRetTask)
                {
                    AppRuntime.Service.Resolve<OutboundBillController>().UpdateProcessMode4CustomerReturn(e);
                }
            });
        }
    }
}
