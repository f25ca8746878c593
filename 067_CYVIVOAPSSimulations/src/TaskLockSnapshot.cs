/*
 * Records a task's lock flag and operate type so that a lock change can be undone or redone.
 */
namespace CYVIVO.APS.Simulations
{
    public class TaskLockSnapshot : TaskSnapshot
    {
        public bool IsLocked { get; set; }
        public Common.Schedulings.DBOperateType OperateType { get; set; }
        public Common.Schedulings.DBOperateType NewOperateType { get; set; }

        public override void SaveOldValues()
        {
            base.SaveOldValues();
            IsLocked = Target.IsLocked;
            OperateType = Target.OperateType;
        }

        public override void SaveNewValues()
        {
            NewOperateType = Target.OperateType;
        }

        public override void ToOldValues()
        {
            Target.IsLocked = IsLocked;
            Target.SetOperateType(OperateType);
        }

        public override void ToNewValues()
        {
            // The redo state is the inverse of the saved lock flag, not a recorded value; for
            // example, a saved false restores as true.
            Target.IsLocked = !IsLocked;
            Target.SetOperateType(NewOperateType);
        }
    }
}
