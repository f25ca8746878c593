/*
 * On module initialisation, registers WmsWorkFlowController as the service behind
 * IInvAdjustWorkFlow, so code resolving that interface reaches it.
 */
using CYVIVO.Modules;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using CYVIVO.EventMessages.WorkFlows.WMS;

namespace CYVIVO.WMS.WorkFlow
{
    public class Module:DomainModule
    {
        public override void Initialize(IApp app)
        {
            //工作流外壳事件
            AppRuntime.Service.Register<IInvAdjustWorkFlow, WmsWorkFlowController>();

        }
    }
}
