/*
 * Starts the RemoveApLoadingListerner singleton only once the app raises StartupCompleted, not
 * during module initialization.
 */
using CYVIVO.Modules;

namespace CYVIVO.APS.AdvancePlan
{
    using OrderLoadings;

    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.StartupCompleted += App_StartupCompleted;
        }

        private void App_StartupCompleted(object sender, System.EventArgs e)
        {
            InitEventListener();
        }

        private void InitEventListener()
        {
            RemoveApLoadingListerner.Instance.Start();
        }
    }
}
