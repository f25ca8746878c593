/*
 * Hooks the IQC module into application startup. Initialize only subscribes to StartupCompleted.
 * The handler then starts the IQC bill, IQC bill UA and resident-bill audit event listeners and
 * adds IqcBillController to InspBillHelper's bill list. Last, it registers failed-list audit data
 * for the Iqc and ResidentBill bill types, keyed by their integer enum values.
 */
using System;
using CYVIVO.Modules;
using CYVIVO.IQC.IqcEvents;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.IQC;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.IQC.ResidentBills;

namespace CYVIVO.IQC
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.StartupCompleted += new EventHandler(App_StartupCompleted);
        }

        void App_StartupCompleted(object sender, EventArgs e)
        {
            IqcBillEventListener.Instance.Start();
            CYVIVO.IQC.IqcBills.Events.IqcBillUAEventListener.Instance.Start();
            CYVIVO.IQC.ResidentBills.WorkFlows.Events.ResidentBillAuditEventListener.Instance.Start();

            InspBillHelper.iInspBillList.Add(AppRuntime.Service.Resolve<CYVIVO.IQC.IqcBills.IqcBillController>());

            DefaultFailedListAuditData.DicHelper.Add((int)CYVIVO.QMS.Common.BillType.Iqc, new IqcBills.IqcBillFailedAuditData());
            DefaultFailedListAuditData.DicHelper.Add((int)CYVIVO.QMS.Common.BillType.ResidentBill, new ResidentBillFailedAuditData());
        }
    }
}
