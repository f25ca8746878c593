/*
 * Start-up hook for the APS module. Initialize registers four controller implementations against
 * their service interfaces and subscribes to the app's StartupCompleted event. The
 * demand-management and product-order callback listeners are started only when that event fires.
 */
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.EventMessages.APS.Forecasts;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.Modules;
using System;

namespace CYVIVO.APS
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.StartupCompleted += this.App_StartupCompleted;

            AppRuntime.Service.Register<IProductOrder, ProductOrderApiController>();
            AppRuntime.Service.Register<IAppointedDemandManagement, DemandManagementController>();
            AppRuntime.Service.Register<IAppointedProductOrder, ProductOrderController>();
            AppRuntime.Service.Register<IDemandManagement, DemandMngmApiControllerForForecast>();
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            // Starting the listeners is left to this handler rather than done in Initialize, so it
            // happens only after the app reports start-up as complete.
            InitEventListener();
        }

        private void InitEventListener()
        {
            DemandManagementCallBackListener.Instance.Start();
            ProductOrderCallBackListener.Instance.Start();
        }
    }
}
