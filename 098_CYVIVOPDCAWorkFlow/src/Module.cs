/*
 * Registers the PDCA report workflow controller as the service behind the PDCA workflow event
 * interface when the module initializes.
 */
using CYVIVO.EventMessages.WorkFlows.QMS.PDCA;
using CYVIVO.Modules;
using CYVIVO.PDCA.WorkFlow.Report;
using CYVIVO.Services;

namespace CYVIVO.PDCA.WorkFlow
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<IPdcaWorkFlowEventService, PdcaReportWorkflowController>();
        }
    }
}
