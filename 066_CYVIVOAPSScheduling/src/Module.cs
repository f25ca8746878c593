/*
 * Registers the scheduling services when the app initializes, then starts the plan-task callback
 * listener once the app reports that startup has completed.
 */
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.EventMessages.APS.PlanTasks;
using CYVIVO.EventMessages.Release;
using CYVIVO.Modules;
using System;

namespace CYVIVO.APS.Scheduling
{
    using CYVIVO.Configuration;
    using CYVIVO.Services;
    using CYVIVO.Domain;

    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            // Each registration maps an interface to a controller, so resolving the interface
            // through AppRuntime.Service returns that controller.
            AppRuntime.Service.Register<IPlanTaskDailySchedule, DailyScheduleController>();
            AppRuntime.Service.Register<IPlanTaskDetailSam,     PlanTaskDetailSamController>();
            AppRuntime.Service.Register<IWipOrderRelation,      WipOrderRelationController>();

            //此处不要省略参数类型
            app.StartupCompleted += new EventHandler(this.App_StartupCompleted);
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            this.InitEventListener();
        }

        /// <summary>
        /// Called from the StartupCompleted handler, not from Initialize, so the listener starts
        /// only after app startup finishes.
        /// </summary>
        private void InitEventListener()
        {
            PlanTaskCallBackListener.Instance.Start();
        }
    }
}
