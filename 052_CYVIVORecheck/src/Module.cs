/*
 * Initialize only subscribes to StartupCompleted. Both event listeners are started from that
 * handler, after the app reports startup complete, not during module initialization.
 */
using System;
using CYVIVO.Modules;
using CYVIVO.Recheck.RecheckEvents;
using CYVIVO.Recheck.RecheckInspBills.WorkFlows;

namespace CYVIVO.Recheck
{
    /// <summary>
    /// 复检模块：启动完成后开始监听超期复检报检与复检单审核流程的事件
    /// </summary>
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.StartupCompleted += App_StartupCompleted;
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            RecheckBillEventListener.Instance.Start();
            RecheckInspBillAuditEventListener.Instance.Start();
        }
    }
}
