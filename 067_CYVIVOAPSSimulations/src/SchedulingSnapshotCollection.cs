/*
 * Undo and redo for scheduling edits, built on snapshots of a target's values before and after a
 * change. A SchedulingCommand owns a SchedulingSnapshotCollection; CreateSnapshot builds a
 * snapshot for a target, captures its old values at once and appends it, and the caller must call
 * SaveNewValues after changing the target, since nothing here does. Redo replays new values in
 * creation order and Undo restores old values in reverse order. Task snapshots also feed a static
 * dictionary holding each task's earliest captured state, shared by every command. The empty
 * command and collection hand out cached snapshots that are never recorded or replayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Memento;
using CYVIVO.Services;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.SpecialTimes;
using System.Linq.Expressions;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 没有任何修改的空命令
    /// </summary>
    public class EmptySchedulingCommand : SchedulingCommand{
        /// <summary>
        /// Uses EmptySnapshotCollection, whose CreateSnapshot never adds to the list, so this
        /// command's snapshot list stays empty.
        /// </summary>
        public EmptySchedulingCommand(){
            Snapshots = new EmptySnapshotCollection();
        }

        public override void Redo(){}

        public override void Undo(){}
    }

    public class EmptySnapshotCollection : SchedulingSnapshotCollection{
        /// <summary>
        /// Static, so one snapshot per snapshot type S is shared by every instance for the life of
        /// the process.
        /// </summary>
        private static Dictionary<Type, object> DicSnapshot = new Dictionary<Type, object>(); 
        public override Snapshot<T> CreateSnapshot<S, T>(T target){
            Snapshot<T> snapshot = null;
            object snapshotValue = null;
            // The first request for S creates and caches a snapshot without calling SaveOldValues;
            // later requests return that cached instance, whose Target stays the first target
            // given.
            if(!DicSnapshot.TryGetValue(typeof(S), out snapshotValue)){
                S s = new S();
                s.Target = target;
                DicSnapshot.Add(typeof(S), s);
                snapshot = s;
            }
            else{
                snapshot = (Snapshot<T>)snapshotValue;
            }
            return snapshot;
        }
    }

    /// <summary>
    /// 信息快照
    /// </summary>
    /// <typeparam name="T">目标类型</typeparam>
    public abstract class Snapshot<T> : ISnapshot{
        /// <summary>
        /// 目标对象
        /// </summary>
        public T Target{ get; set; }

        /// <summary>
        /// 保存原始值
        /// </summary>
        public abstract void SaveOldValues();

        /// <summary>
        /// 保存新的值
        /// </summary>
        public abstract void SaveNewValues();

        public abstract void ToNewValues();

        public abstract void ToOldValues();
    }

    /// <summary>
    /// Task snapshots, besides their own before and after values, record each task's earliest
    /// captured state in a static dictionary keyed by task ID.
    /// </summary>
    public abstract class TaskSnapshot : Snapshot<ProductionTask>{
        /// <summary>
        /// 所有任务的初始值
        /// </summary>
        public static Dictionary<string, TaskInitSnapshotValue> DicTaskOriginalData { get; set; }

        public override void SaveOldValues(){
            // Created lazily on first use and shared by every task snapshot.
            if(DicTaskOriginalData == null)
                DicTaskOriginalData = new Dictionary<string, TaskInitSnapshotValue>();
            TaskInitSnapshotValue tisv = null;
            // Only the first capture for an ID is stored, so a task edited in two commands keeps
            // the values from before the first edit.
            if(!DicTaskOriginalData.TryGetValue(Target.ID, out tisv)){
                tisv = new TaskInitSnapshotValue();
                tisv.SetDataFromTask(Target);
                DicTaskOriginalData[Target.ID] = tisv;
            }
        }

        /// <summary>
        /// Stores the given values object itself, not a copy, and keeps any entry already present
        /// for tisv.ID.
        /// </summary>
        protected void SetTaskOriginalData(TaskInitSnapshotValue tisv){
            if(DicTaskOriginalData == null)
                DicTaskOriginalData = new Dictionary<string, TaskInitSnapshotValue>();
            if(!DicTaskOriginalData.ContainsKey(tisv.ID))
                DicTaskOriginalData[Target.ID] = tisv;
        }
    }

    public class SchedulingCommand : IExcutable{
        /// <summary>
        /// 快照
        /// </summary>
        public SchedulingSnapshotCollection Snapshots { get; protected set; }

        /// <summary>
        /// 操作标题
        /// </summary>
        public virtual string Caption { get; set; } = "任务修改".L10N();

        public SchedulingCommand(){
            Snapshots = new SchedulingSnapshotCollection();
        }

        /// <summary>
        /// 重做
        /// </summary>
        public virtual void Redo(){
            // New values are applied in the order the snapshots were created.
            foreach(var snapshot in Snapshots){
                Redo(snapshot);
            }
        }

        protected virtual void Redo(ISnapshot snapshot){
            snapshot.ToNewValues();
        }

        /// <summary>
        /// 撤消
        /// </summary>
        public virtual void Undo(){
            // Reverse order lets edits stacked on one target unwind correctly: with A (old X, new
            // Y) then B (old Y, new Z), Undo applies Y then X, ending at X, and Redo applies Y
            // then Z.
            for(int i = Snapshots.Count - 1; i >= 0; i--){
                var snapshot = Snapshots[i];
                Undo(snapshot);
            }
        }

        protected virtual void Undo(ISnapshot snapshot){
            snapshot.ToOldValues();
        }
    }

    /// <summary>
    /// 快照的集合
    /// </summary>
    public class SchedulingSnapshotCollection : List<ISnapshot>{
        /// <summary>
        /// 创建快照
        /// </summary>
        /// <typeparam name="T">目标对象的类型</typeparam>
        /// <param name="target">目标对象</param>
        /// <returns>创建的快照</returns>
        public virtual Snapshot<T> CreateSnapshot<S, T>(T target) where S : Snapshot<T>, new(){
            var snapshot = new S();
            snapshot.Target = target;
            // Old values are captured here, so the snapshot must be created before the target is
            // changed.
            snapshot.SaveOldValues();
            Add(snapshot);
            return snapshot;
        }
    }

    /// <summary>
    /// 日历特殊时间快照
    /// </summary>
    public class SpecialTimeSnapshot : Snapshot<CalendarPool>{
        public List<SpecialTime> OldSpecialTime{ get; set; }

        public List<SpecialTime> NewSpecialTime{ get; set; }

        /// <summary>
        /// ResourceId and Date pick which resource's day the special times are read for.
        /// </summary>
        public double ResourceId{ get; set; }

        public DateTime Date{ get; set; }

        public void SetResourceDate(double resourceId, DateTime date){
            ResourceId = resourceId;
            Date = date;
        }

        public override void SaveNewValues(){
            // Reads the special times for whatever ResourceId and Date hold when called.
            NewSpecialTime = Target.GetSpecialTime(ResourceId, Date);
        }

        public override void SaveOldValues(){
            OldSpecialTime = Target.GetSpecialTime(ResourceId, Date);
        }

        public override void ToNewValues(){
            // An empty list means the day had no special times, so the day's entry is removed
            // rather than adding nothing; for example, undoing the first special time added to a
            // day removes it again.
            if(NewSpecialTime.Count > 0)
                Target.AddSpecialTime(ResourceId, NewSpecialTime);
            else
                Target.RemoveSpecialTime(ResourceId, Date);
            
        }

        public override void ToOldValues(){
            if(OldSpecialTime.Count > 0)
                Target.AddSpecialTime(ResourceId, OldSpecialTime);
            else
                Target.RemoveSpecialTime(ResourceId, Date);
        }
    }

    /// <summary>
    /// 任务增减快照
    /// </summary>
    public class TaskAddRemoveSnapshot : TaskSnapshot{
        /// <summary>
        /// Adding or removing a task is recorded only through its OperateType; undo and redo just
        /// swap the captured type.
        /// </summary>
        DBOperateType _oldOperateType;
        DBOperateType _newOperateType;
        public bool IsNew{ get; set; }

        public bool IsDelete{ get; set; }

        public override void SaveNewValues(){
            _newOperateType = Target.OperateType;
        }

        public override void SaveOldValues(){
            _oldOperateType = Target.OperateType;
            // Also records the task's first-seen values in the shared dictionary.
            base.SaveOldValues();
        }

        public override void ToNewValues(){
            Target.SetOperateType(_newOperateType);
        }

        public override void ToOldValues(){
            Target.SetOperateType(_oldOperateType);
        }
    }

    /// <summary>
    /// 任务锁定快照
    /// </summary>
    public class TaskAlertSnapshot : TaskSnapshot{
        public bool OldAlert{ get; set; }

        public bool NewAlert{ get; set; }

        public DBOperateType OperateType{ get; set; }

        public DBOperateType NewOperateType{ get; set; }

        public override void SaveOldValues(){
            // The alert flag and operate type are captured together so undo restores both.
            OldAlert = Target.IsAlert;
            OperateType = Target.OperateType;
            base.SaveOldValues();
        }

        public override void SaveNewValues(){
            NewAlert = Target.IsAlert;
            NewOperateType = Target.OperateType;
        }

        public override void ToOldValues(){
            Target.IsAlert = OldAlert;
            Target.SetOperateType(OperateType);
        }

        public override void ToNewValues(){
            Target.IsAlert = NewAlert;
            Target.SetOperateType(NewOperateType);
        }
    }

    /// <summary>
    /// 任务数据快照
    /// </summary>
    public class TaskDataSnapshot : TaskSnapshot
    {
        public ProductionTaskSnapshotValues NewValues { get; } = new ProductionTaskSnapshotValues();

        public ProductionTaskSnapshotValues OldValues { get; } = new ProductionTaskSnapshotValues();

        public bool IsNew { get; set; }

        public bool IsDelete { get; set; }

        public override void SaveNewValues()
        {
            NewValues.SetDataFromTask(Target);
        }

        public override void SaveOldValues()
        {
            OldValues.SetDataFromTask(Target);
            // Passes the OldValues instance itself, so a dictionary entry created here changes if
            // this snapshot's old values are captured again.
            SetTaskOriginalData(OldValues);
        }

        public override void ToNewValues()
        {
            NewValues.SetTaskFromData(Target);
        }

        public override void ToOldValues()
        {
            OldValues.SetTaskFromData(Target);
        }

        /// <summary>
        /// Reports whether the task was moved or re-equipped between the old and new values; other
        /// fields such as Duration or Status do not count.
        /// </summary>
        public bool HasMove(){
            bool hasMove = false;
            if(OldValues == null || NewValues == null){
                return hasMove;
            }

            // A different resource or a change to any of the four times counts as a move.
            if(OldValues.ResourceID != NewValues.ResourceID ||
               OldValues.StartTime != NewValues.StartTime ||
               OldValues.ProductionStartTime != NewValues.ProductionStartTime ||
               OldValues.ProductionEndTime != NewValues.ProductionEndTime ||
               OldValues.EndTime != NewValues.EndTime){
                hasMove = true;
            }
            else if(OldValues.MouldBarId != NewValues.MouldBarId || OldValues.SubResStrategysId != NewValues.SubResStrategysId){
                hasMove = true;
            }

            if(!hasMove){
                var oldSubResBarIds = OldValues.SubResList.Select(p => p.SubResBarId).OrderBy(p => p).ToList();
                var newSubResBarIds = NewValues.SubResList.Select(p => p.SubResBarId).OrderBy(p => p).ToList();
                // Compares the sets of sub-resource bar IDs: old [1,2] and new [2,1] match, while
                // old [1,3] and new [1,2] have equal counts but intersect in only one ID, so the
                // task counts as moved.
                if(oldSubResBarIds.Count != newSubResBarIds.Count || oldSubResBarIds.Intersect(newSubResBarIds).Count() != oldSubResBarIds.Count){
                    hasMove = true;
                }
            }

            return hasMove;
        }
    }


    public class ProductionTaskSnapshotValues : TaskInitSnapshotValue{
        public DateTime ProductionStartTime{ get; set; }

        public DateTime ProductionEndTime{ get; set; }

        public double Duration{ get; set; }

        public double FrontSetTimeValue{ get; set; }

        public double BehindSetTimeValue{ get; set; }

        public double Similarity{ get; set; }

        /// <summary>
        /// Captures the production window, duration, setup values and similarity, then lets the
        /// base type capture its own fields.
        /// </summary>
        public override void SetDataFromTask(ProductionTask task){
            ProductionStartTime = task.ProductionStartTime;
            ProductionEndTime = task.ProductionEndTime;
            Duration = task.Duration;
            BehindSetTimeValue = task.BehindSetTimeValue;
            FrontSetTimeValue = task.FrontSetTimeValue;
            Similarity = task.Similarity;
            base.SetDataFromTask(task);
        }

        public void SetTaskFromData(ProductionTask task){
            task.StartTime = StartTime;
            // Resource and production window are written in one call.
            task.SetResourceTime(ResourceID, ProductionStartTime, ProductionEndTime);
            task.EndTime = EndTime;
            task.Duration = Duration;
            task.Status = Status;
            task.MouldId = MouldId;
            task.MouldBarId = MouldBarId;
            task.SubResStrategysId = SubResStrategysId;
            task.ResourceCode = ResourceCode;
            task.ResourceName = ResourceName;
            task.MouldBarCode = MouldBarCode;
            task.MouldCode = MouldCode;
            task.MouldName = MouldName;
            // Also restores the operate type, so replaying a data snapshot resets the task's add
            // or delete state too.
            task.SetOperateType(OperateType);
            task.FrontSetTimeValue = FrontSetTimeValue;
            task.BehindSetTimeValue = BehindSetTimeValue;
            task.Similarity = Similarity;
            // The sub-resource list is cleared and rebuilt rather than merged.
            task.SubResList.Clear();
            List<ProductionTaskSubRes> subResList = new List<ProductionTaskSubRes>();
            foreach (var subRes in SubResList)
            {
                // Fresh objects filled via Copy are added instead of the snapshot's own items.
                ProductionTaskSubRes item = new ProductionTaskSubRes();
                item.Copy(subRes);
                subResList.Add(item);
            }
            task.AddRangeSubRes(subResList);
        }
    }
}
