/*
 * Registers this module's services with the application runtime in two stages: the product
 * allow-pass service during Initialize, and later the extended flow instance and flow task
 * controllers plus two work order listeners.
 */
using CYVIVO.DataTrace.Business.WorkFlowExtensions;
using CYVIVO.DataTrace.Business.ProductAllowPass;
using CYVIVO.Modules;
using CYVIVO.Services;
using System;
using CYVIVO.EventMessages.WorkFlows;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.DataTrace.Business
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.AllModulesIntialized += All_ModulesIntialized;
            AppRuntime.Service.Register<EventMessages.WorkFlows.IProductAllowPass, ProductAllowPassBillController>();
        }

        /// <summary>
        /// Runs only when AllModulesIntialized fires, so these registrations and listener starts
        /// happen after every module's Initialize call.
        /// </summary>
        private void All_ModulesIntialized(object sender, EventArgs e)
        {
            AppRuntime.Service.Register<FlowInstanceBaseController, FlowInstanceBaseExtController>();
            AppRuntime.Service.Register<FlowTaskController, FlowTaskExtController>();
            WorkOrderCreateListener.Instance.Start();
            WorkOrderFinishListener.Instance.Start();
        }
    }
}
