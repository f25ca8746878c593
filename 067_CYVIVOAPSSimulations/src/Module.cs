/*
 * Registers three controllers against their event interfaces when the module initializes, each
 * with a transient lifestyle, so the container can hand out a fresh instance per request.
 */
using CYVIVO.APS.Simulations.EventWorkOrderSchedules;
using CYVIVO.EventMessages.APS.EventWorkOrderSchedules;
using CYVIVO.EventMessages.APS.PlanTasks;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.APS.Simulations
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<IEventWorkOrderSchedule, WorkOrderSchedulesController>(ServiceLifeStyle.Transient);
            AppRuntime.Service.Register<IProcessTechSam, ProcessTechSamController>(ServiceLifeStyle.Transient);
            AppRuntime.Service.Register<IProductionLineChange, ProductionLineChangeController>(ServiceLifeStyle.Transient);
        }
    }
}
