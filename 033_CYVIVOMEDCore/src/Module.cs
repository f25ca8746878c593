/*
 * When the module initializes, it registers SignCmdPermissionController as the ISignature service
 * and IEmployeeSignController as EventMessages.IEmployeeSign, both with a scoped lifetime.
 */
using CYVIVO.MED.Core.Signature;
using CYVIVO.Signature;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.MED.Core
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<ISignature, SignCmdPermissionController>(ServiceLifeStyle.Scoped);
            AppRuntime.Service.Register<EventMessages.IEmployeeSign, IEmployeeSignController>(ServiceLifeStyle.Scoped);
        }
    }
}
