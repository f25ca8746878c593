/*
 * Wires the MES module into the app. Initialize registers two service implementations and hooks
 * the startup-completed event. Once startup finishes, server processes start their event
 * listeners, and the burn-machine listener starts in every server process except the schedule
 * server.
 */
using System;
using CYVIVO.Modules;
using CYVIVO.MES.Messages;
using CYVIVO.MES.Events;
using CYVIVO.MES.PanelBindings.Listeners;

namespace CYVIVO.MES
{
    /// <summary>
    /// MES 模块：注册条码信息服务与巡检取工单工序服务；服务端启动完成后开始监听条码报废与面板报废事件、在制品采集与完工（检验）及工单与条码消息（边缘端）
    /// </summary>
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.StartupCompleted += new EventHandler(App_StartupCompleted);
            AppRuntime.Service.Register<CYVIVO.EventMessages.MES.Barcodes.IBarcode, CYVIVO.MES.Barcodes.BarcodeInfoController>();
            AppRuntime.Service.Register<CYVIVO.EventMessages.PatrolInspBills.IPatrolInspBillEvent, CYVIVO.MES.Interfaces.PatrolInspBills.PatrolInspBillEvent>();
        }

        void App_StartupCompleted(object sender, EventArgs e)
        {
            // Clients return here, so none of the listeners run on them.
            if (AppRuntime.IsOnClient()) return;
            // Each listener is started through its shared Instance.
            BarcodeEventListener.Instance.Start();
            PanelScrapListener.Instance.Start();
            InspEventListener.Instance.Start();
            WoInfoEventListener.Instance.Start();
            // 烧录机连应用服务器；调度服务器（CYVIVO.ScheduleServer）不再监听同一端口
            if (System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name != "CYVIVO.ScheduleServer")
                new CYVIVO.MES.BurnRecords.BurnMachineListener().Start();
        }
    }
}
