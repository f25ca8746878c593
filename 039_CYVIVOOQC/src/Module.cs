/*
 * Sets up the outbound-inspection module in two phases. Initialize registers ProductInspController
 * and OobInspBillController as transient implementations of their interfaces and subscribes to the
 * app's StartupCompleted event. When that event fires, the handler puts a resolved
 * ShippingInspBillController into InspBillHelper's shared list, starts the shipping-bill, Oob-bill
 * and outbound-bill listener singletons, and registers two failed-audit data objects under numeric
 * keys.
 */
using System;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.OQC;
using CYVIVO.Modules;
using CYVIVO.OQC.OobInspBills;
using CYVIVO.OQC.OobInspBills.WorkFlows;
using CYVIVO.OQC.ShippingInspBills;
using CYVIVO.OQC.ShippingInspBills.InspBarcodes;
using CYVIVO.OQC.ShippingInspBills.WorkFlows;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.Services;

namespace CYVIVO.OQC
{
    /// <summary>
    /// 出货检验模块
    /// </summary>
    public class Module : DomainModule
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<ICreateShippingBill, ProductInspController>(ServiceLifeStyle.Transient);
            AppRuntime.Service.Register<IOobInspBill, OobInspBillController>(ServiceLifeStyle.Transient);
            // The listener startup and the shared-list additions wait for this event rather than
            // running inside Initialize.
            app.StartupCompleted += App_StartupCompleted;
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            InspBillHelper.iInspBillList.Add(AppRuntime.Service.Resolve<ShippingInspBillController>());
            ShippingBillAuditEventListener.Instance.Start();
            OobInspBillAuditEventListener.Instance.Start();
            Events.OutboundBillEventListener.Instance.Start();
            // Key 31 gets the Oob failed-audit data and key 30 the shipping one, both in the same
            // shared DicHelper.
            DefaultFailedListAuditData.DicHelper.Add(31, new OobInspFailedAuditData());
            DefaultFailedListAuditData.DicHelper.Add(30, new ShippingInspFailedAuditData());
        }
    }
}
