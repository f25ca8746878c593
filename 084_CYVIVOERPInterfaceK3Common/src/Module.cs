/*
 * Registers this module's controllers as the implementations of the ERP upload, ASN upload, query,
 * SRM login and security interfaces, so callers resolve them from AppRuntime.Service.
 */
using CYVIVO.Modules;

namespace CYVIVO.ERPInterface.K3.Common
{
    class Module :DomainModule
    {
        public override void Initialize(IApp app)
        {
            // Only this registration names a lifestyle, Transient; the others use Register's
            // default.
            AppRuntime.Service.Register<EventMessages.ErpUpdaLoad.IErpUpload, Controller.UpLoadController>(Services.ServiceLifeStyle.Transient);
            AppRuntime.Service.Register<EventMessages.ErpUpdaLoad.IAsnErpUpload, Upload.AsnUpLoad.AsnUpLoadController>();
            AppRuntime.Service.Register<EventMessages.ErpUpdaLoad.ISRMLogin, SRMLogin.SRMLoginController>();
            AppRuntime.Service.Register<EventMessages.ErpUpdaLoad.IErpQuery, Upload.AsnUpLoad.ErpQueryController>();
            AppRuntime.Service.Register<EventMessages.ErpUpdaLoad.ISecurityUpload, Download.DbSecurityController>();
        }
    }
}
