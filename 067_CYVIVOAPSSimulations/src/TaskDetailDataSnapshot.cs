/*
 * Records a task's detail list and operate type before and after a change, and can put either
 * state back onto the task. The Save methods fill the Old or New members from Target. The To
 * methods clear Target's details, refill them from the matching list and then set the operate
 * type.
 */
using CYVIVO.APS.Common.Schedulings;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public class TaskDetailDataSnapshot : TaskSnapshot
    {
        public List<ProductionTaskDetail> OldDetails { get; } = new List<ProductionTaskDetail>();
        public List<ProductionTaskDetail> NewDetails { get; } = new List<ProductionTaskDetail>();
        public DBOperateType OldOperateType { get; set; }
        public DBOperateType NewOperateType { get; set; }

        public override void SaveOldValues()
        {
            OldDetails.Clear();
            // The stored lists hold CopyToNew results, never Target's own entries, and each
            // restore adds new CopyToNew results, so the same list can be restored repeatedly.
            OldDetails.AddRange(Target.Details.Select(p => p.CopyToNew()).ToList());
            OldOperateType = Target.OperateType;
        }

        public override void SaveNewValues()
        {
            NewDetails.Clear();
            NewDetails.AddRange(Target.Details.Select(p => p.CopyToNew()).ToList());
            NewOperateType = Target.OperateType;
        }

        public override void ToNewValues()
        {
            Target.ClearDetail(false);
            Target.Details.AddRange(NewDetails.Select(p => p.CopyToNew()).ToList());
            Target.SetOperateType(NewOperateType);
        }

        public override void ToOldValues()
        {
            Target.ClearDetail(false);
            Target.Details.AddRange(OldDetails.Select(p => p.CopyToNew()).ToList());
            Target.SetOperateType(OldOperateType);
        }
    }
}
