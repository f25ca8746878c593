/*
 * On app initialization, registers CoreScript, RazorScript and HttpApiScriptService as the
 * implementations of IScript, IRazorScript and IHttpApiScripting in the shared AppRuntime service
 * registry.
 */
using CYVIVO.ISript;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.Script
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            this.RegisterImplement();
        }

        private void RegisterImplement()
        {
            AppRuntime.Service.Register<IScript, CoreScript>();
            AppRuntime.Service.Register<IRazorScript, RazorScript>();
            AppRuntime.Service.Register<IHttpApiScripting, HttpApiScriptService>();
        }
    }
}
