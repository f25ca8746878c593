/*
 * Moves one plan detail's task to another facility at a new start time, then reschedules and
 * saves. Transfer finds the plan view model and loads a reduced simulation that covers only the
 * target facility and the current one. It then locates the task and facility inside that
 * simulation, applies the move and cascades the change to later work.
 */
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Simulations.PlanTasks;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations
{
    public class TaskTransferLine
    {
        Simulation Sim { get; set; }

        /// <summary>
        /// Creates a new Simulation on every call, and Transfer relies on this to set Sim before it
        /// reads any simulation data.
        /// </summary>
        void Init(DateTime start, DateTime end, List<double> faIds)
        {
            this.Sim = new Simulation();
            Sim.LoadReduce(start, end, faIds);
        }

        public void Transfer(string detaillId, double splitQty, double toFaId, DateTime toStart)
        {
            var planVM = AppRuntime.Service.Resolve<SimulationController>().GetTaskPlanViewModel(detaillId);
            if (planVM == null) throw new ValidationException("没有找着对应的生产计划。".L10N());
            var faIds = new List<double> { toFaId };
            // The current facility is loaded as well when it differs, so the rescheduling can see
            // both the line losing the task and the line gaining it.
            if (planVM.ResourceId != toFaId) faIds.Add(planVM.ResourceId);
          
            // The window runs from one day before the plan start to twelve months after the plan
            // end, so later tasks affected by the move fall inside the loaded data.
            var Start = planVM.StartTime.AddDays(-1);
            var End = planVM.EndTime.AddMonths(12);
            this.Init(Start, End, faIds);
            // Matches the task that contains a detail with the given ID, whatever its position in
            // the details.
            var planTask = Sim.DicAllProdTask.Values.FirstOrDefault(x => x.Details.FirstOrDefault(p => p.ID == detaillId) != null);
            var toFacility = Sim.DicAllFacility.Values.FirstOrDefault(x => x.ID == toFaId);

            if (planTask == null || toFacility == null) throw new ValidationException("没有找着对应的生产计划或产线！。".L10N()); 

            Sim.ProdTaskController.SetToFacility(planTask, toStart, toFacility );
            // Rescheduling runs after the move, using an empty snapshot collection, so work after
            // the moved task is recalculated against its new facility and start.
            Sim.ProdTaskController.ResetBehindScheduing(planTask, new SchedulingSnapshotCollection(), null);
            Sim.SaveChanged();
        }

    }
}
