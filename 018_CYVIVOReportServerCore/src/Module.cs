/*
 * Registers the module's document, data-view and criteria services in the runtime container once
 * the app has compiled its metadata. Initialize only subscribes to MetaCompiled, so these services
 * are available only after that event fires. Each registration is skipped when the type is already
 * registered, which leaves any earlier registration in place.
 */
using CYVIVO.Documents;
using CYVIVO.Modules;
using CYVIVO.ReportServerCore.DataModels;
using System;

namespace CYVIVO.ReportServerCore
{
    /// <summary>
    /// Represents the entry point of SOD platform service.
    /// </summary>
    public class Module : DomainModule
    {
        protected override int SetupLevel
        {
            get { return -1; }
        }

        public override void Initialize(IApp app)
        {
            app.MetaCompiled += this.App_MetaCompiled;
        }

        private void App_MetaCompiled(object sender, EventArgs e)
        {
            IocRegisterService();
        }

        private void IocRegisterService()
        {
            if (!AppRuntime.Service.IsRegistered<IDocumentService>())
            {
                AppRuntime.Service.Register<IDocumentService, Documents.DocumentController>();
            }
            if (!AppRuntime.Service.IsRegistered<IDataViewService>())
            {
                AppRuntime.Service.Register<IDataViewService, DataViewController>();
            }
            if (!AppRuntime.Service.IsRegistered<CriteriaProvider>())
            {
                AppRuntime.Service.Register<CriteriaProvider>();
            }
        }
    }
}
