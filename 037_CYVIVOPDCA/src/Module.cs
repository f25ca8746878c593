/*
 * Hooks the PDCA module into application start-up: Initialize registers CreatePdcaReportController
 * as the one shared handler that the service container resolves for ICreatePdcaReportEvent.
 */
using CYVIVO.EventMessages.PDCA;
using CYVIVO.EventMessages;
using CYVIVO.Modules;
using CYVIVO.PDCA.Report;
using CYVIVO.Services;

namespace CYVIVO.PDCA
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            //在业务模块中用于注册给外部异步调用的服务
            AppRuntime.Service.Register<ICreatePdcaReportEvent, CreatePdcaReportController>(ServiceLifeStyle.Singleton);
        }
    }
}
