/*
 * Sets up the PQC module in two phases. Initialize registers three service contracts as singletons
 * and subscribes to StartupCompleted. The startup handler then fills shared static registries and
 * starts four event listeners. The module keeps no state of its own: everything goes into
 * AppRuntime.Service or static helper collections.
 */
using CYVIVO.Core;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.PQC.FirstInspBills.InspBarcodes;
using CYVIVO.PQC.SamplingInspBills.WorkFlows;
using CYVIVO.PQC.FirstInspBills.WorkFlows;
using CYVIVO.PQC.PatrolInspBills.WorkFlows;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.PQC.FirstInspBills;

namespace CYVIVO.PQC
{
    public class Module : DomainModule
    {
        /// <summary>
        /// Registers the contracts at once, and attaches the handler that does the rest when the
        /// app reports that startup has completed.
        /// </summary>
        public override void Initialize(IApp app)
        {
            RegisterService();
            AppRuntime.Service.Register<ICreateFirstInspBill, FirstInspController>(ServiceLifeStyle.Singleton);
            app.StartupCompleted += App_StartupCompleted;
        }

        /// <summary>
        /// Maps inspection-type numbers to failed-list audit handlers, adds the first and patrol
        /// bill controllers to the shared bill list, then starts the audit and quality-exception
        /// listeners.
        /// </summary>
        private void App_StartupCompleted(object sender, System.EventArgs e)
        {
            // Keys are the integer values of InspectionType, so the sampling key matches the
            // InspectionType.Sampl that SamplingInspBill sets in its constructor.
            DefaultFailedListAuditData.DicHelper.Add((int)InspectionType.First, new FirstInspFailedAuditData());
            DefaultFailedListAuditData.DicHelper.Add((int)InspectionType.Patrol, new PatrolInspFailedAuditData());
            DefaultFailedListAuditData.DicHelper.Add((int)InspectionType.Sampl, new SamplingInspFailedAuditData());

            QMS.ApiInterface.InspBillHelper.iInspBillList.Add(AppRuntime.Service.Resolve<FirstInspBillController>());
            QMS.ApiInterface.InspBillHelper.iInspBillList.Add(AppRuntime.Service.Resolve<PatrolInspBillController>());

            //app中启动的工作流监听
            FirstInspBillAuditEventListener.Instance.Start();
            PatrolInspBillAuditEventListener.Instance.Start();
            SamplingInspBillAuditEventListener.Instance.Start();
            Events.QualityExceptionSubmitEventListener.Instance.Start();
        }

        private void RegisterService()
        {
            AppRuntime.Service.Register<ISamplingInspBill, SamplingInspBillController>(ServiceLifeStyle.Singleton);
            AppRuntime.Service.Register<IFinInspBill, FinInspBillController>(ServiceLifeStyle.Singleton);
        }
    }
}
