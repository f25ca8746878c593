/*
 * Records a task's plan status and operate type before and after a change. It writes either pair
 * back, along with a progress-complete flag derived from the status.
 */
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations
{
    public class TaskStatusSnapshot : TaskSnapshot
    {
        public bool IsProgressComplete { get; set; }
        public bool IsNewProgressComplete { get; set; }
        public TaskPlanStatus Status { get; set; }
        public TaskPlanStatus NewStatus { get; set; }
        public DBOperateType OperateType { get; set; }
        public DBOperateType NewOperateType { get; set; }

        public override void SaveOldValues()
        {
            Status = Target.Status;
            OperateType = Target.OperateType;
            // The flag is derived, not read from the task: Init gives false and any other status
            // gives true, so a task saved as Init restores with IsProgressComplete false whatever
            // it held.
            if (Target.Status == TaskPlanStatus.Init)
                IsProgressComplete = false;
            else
                IsProgressComplete = true;
            base.SaveOldValues();
        }

        public override void SaveNewValues()
        {
            // Unlike SaveOldValues, this does not call the base method.
            NewStatus = Target.Status;
            NewOperateType = Target.OperateType;
            if (Target.Status == TaskPlanStatus.Init)
                IsNewProgressComplete = false;
            else
                IsNewProgressComplete = true;
        }

        public override void ToOldValues()
        {
            Target.Status = Status;
            Target.SetOperateType(OperateType);
            Target.IsProgressComplete = IsProgressComplete;
        }

        public override void ToNewValues()
        {
            Target.Status = NewStatus;
            Target.SetOperateType(NewOperateType);
            Target.IsProgressComplete = IsNewProgressComplete;
        }
    }
}
