/*
 * Starts the push-sync queue listener once the app signals that all modules are initialized. The
 * listener itself subscribes only in the schedule server.
 */
namespace CYVIVO.DataSync
{
    using System;
    using CYVIVO.DataSync.DataSyncPush;

    public class Module : CYVIVO.Modules.DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.AllModulesIntialized += new EventHandler(this.All_ModulesIntialized);
        }

        private void All_ModulesIntialized(object sender, EventArgs e)
        {
            DataSyncPushEventListener.Instance.Start();
        }
    }
}
