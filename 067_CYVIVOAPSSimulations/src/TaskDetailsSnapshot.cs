/*
 * Extends the base task-data snapshot with the task's detail list. It saves CopyToNew results of
 * Target.Details beside the base values, and restores by clearing Target's details and adding
 * fresh copies.
 */
using CYVIVO.APS.Common.Schedulings;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public class TaskDetailsSnapshot : TaskDataSnapshot
    {
        public List<ProductionTaskDetail> OldDetails { get; } = new List<ProductionTaskDetail>();
        public List<ProductionTaskDetail> NewDetails { get; } = new List<ProductionTaskDetail>();

        public override void SaveOldValues()
        {
            OldDetails.Clear();
            OldDetails.AddRange(Target.Details.Select(p => p.CopyToNew()));
            base.SaveOldValues();
        }

        public override void SaveNewValues()
        {
            NewDetails.Clear();
            NewDetails.AddRange(Target.Details.Select(p => p.CopyToNew()));
            base.SaveNewValues();
        }

        public override void ToNewValues()
        {
            // Details are swapped in before the base restore runs; here ClearDetail is called with
            // true, where the detail-data snapshot passes false.
            Target.ClearDetail(true);
            Target.Details.AddRange(NewDetails.Select(p => p.CopyToNew()).ToList());
            base.ToNewValues();
        }

        public override void ToOldValues()
        {
            Target.ClearDetail(true);
            Target.Details.AddRange(OldDetails.Select(p => p.CopyToNew()).ToList());
            base.ToOldValues();
        }
    }
}
