/*
 * Validates and applies manual edits to scheduled production tasks: moving them to a new start or
 * resource, deleting them along with their successor tasks, locking or unlocking them, and
 * changing their sub-resource bar. Each edit records a snapshot in the caller's
 * SchedulingSnapshotCollection before it changes a task. Where an edit shifts timing,
 * ResetBehindScheduing re-plans the tasks that follow on the affected resource. DoMoving is the
 * validate-and-place step for a move, and DoMoved then re-plans the resources it touched.
 */
namespace CYVIVO.APS.Simulations
{
    using CYVIVO.Domain.Validation;
    using CYVIVO.APS.Scheduling;
    using CYVIVO.Services;
    using CYVIVO.APS.Common.Facilitys;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.APS.Scheduling.PlanTasks;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// [实体操作]任务数据管理者
    /// </summary>
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// Only runs in a virtual state that has a manual solution manager. It takes the IDs of the
        /// TaskDetailsSnapshot entries that report a move, resolves them through DicAllProdTask,
        /// and marks their job steps as un-optimized. The refresh callback is raised only if one is
        /// set.
        /// </summary>
        protected void ChangedTaskToJobStep(SchedulingSnapshotCollection snapshots)
        {
            if (Sim.IsVirtualState && Sim.ManualSolutionManager != null)
            {
                var jsm = Sim.ManualSolutionManager.GetJobStepManager();
                List<string> iTor = (from p in snapshots.OfType<TaskDetailsSnapshot>() where p.HasMove() select p.Target.ID).ToList();
                var tasks = iTor.Select(p => Sim.DicAllProdTask[p]).ToList();
                jsm.ChangeJobStepToUnOptimization(tasks);
                Sim.RefreshJobStep?.Invoke();
            }
        }

        /// <summary>
        /// Checks run in order and the first failure throws a ValidationException. An issued task
        /// may not change resource, no start may fall before the frozen date, and an inactive
        /// resource is refused when the start changes. The process type must match, a task with an
        /// assigned factory must stay in it, and a change of resource needs a usable sub-resource
        /// strategy.
        /// </summary>
        public virtual void DoMoving(ProductionTask tp, DateTime newStart, Facility newFa, Facility oldFa, bool isFixedStart = false, bool isOptimization = false)
        {
            if (tp.Status == TaskPlanStatus.Task_Issue)
            {
                if (newFa != oldFa) throw new ValidationException(string.Format("计划【{0}】已经下达，不允许切换生产资源".L10N(), tp.Code));
            }
            if (newStart < this.Sim.DateFrozenArea)
            {
                throw new ValidationException("不能移动任务到冻结区".L10N());
            }
            if (!newFa.IsActivity && tp.StartTime != newStart)
            {
                throw new ValidationException(("没有资源[{0}]的权限".L10N()).FormatArgs(newFa.FacilityName));
            }

            if (newFa.ProcessTechTypeId != tp.ProcessTechTypeId)
            {
                throw new ValidationException("制程类型不同，无法生产".L10N());
            }

            if (tp.AssignFactoryID > 0 && tp.AssignFactoryID != newFa.FactoryID)
            {
                var newFacName = Sim.DicAllFacility.Values.FirstOrDefault(p => p.FactoryID == tp.AssignFactoryID)?.FactoryName;
                // The factory name is taken from the first facility in that factory and is null if
                // none is found.
                throw new ValidationException("该生产订单维护了指定工厂【{0}】".L10nFormat(newFacName));
            }

            if (tp.SubResStrategysId > 0 && newFa.ID != oldFa.ID && Sim.GetCanSetFaPriority(tp, true).FirstOrDefault(x => x.FacilityID == newFa.ID) == null)
            {
                throw new ValidationException("在该生产资源上没有可用的“副资源策略”".L10N());
            }
            // The task is made visible even on an inactive resource. It is only placed when the
            // resource is active, so an inactive target with an unchanged start passes the checks
            // but is not placed.
            this.Sim.ProdTaskPool.SetVisible(tp, true);
            if (newFa.IsActivity)
            {
                // The predecessor is looked up while excluding the task itself, so its current
                // slot does not count as its own predecessor.
                ProductionTask pre = this.Sim.ProdTaskPool.GetResourcePreTask(newStart, newFa.ID, new List<string>() { tp.ID });
                this.Sim.ProdTaskController.SetToFacility(tp, newStart, newFa, isFixedStart, pre, null, isOptimization);
            }
        }

        /// <summary>
        /// Call this after the task has been moved; oldTask supplies the start and end the task had
        /// before. Every task ID in excludeIds is skipped by the re-planning calls.
        /// </summary>
        public virtual List<ProductionTask> DoMoved(SchedulingSnapshotCollection snapshots, ProductionTask task, ProductionTask oldTask, Facility newFa, Facility oldFa, List<string> excludeIds = null)
        {
            DateTime oldStart = oldTask.StartTime;
            DateTime oldEnd = oldTask.EndTime;

            if (excludeIds == null)
            {
                excludeIds = new List<string>();
            }

            excludeIds.Add(task.ID);
            List<ProductionTask> updateResult;

            // Across resources, tasks behind the moved task are pushed on the new resource, then
            // the old resource is re-planned from the old start to close the gap left behind.
            if (newFa != oldFa)
            {
                excludeIds.Add(task.ID);
                updateResult = this.Sim.ProdTaskController.ResetBehindScheduing(task, snapshots, newFa, excludeIds);
                updateResult.Add(task);

                this.Sim.ProdTaskController.ResetBehindScheduing(oldStart, oldStart, snapshots, oldFa.ID, this.Sim.Settings.IsAutomaticClearance, excludeIds, true);
            }
            else
            {
                // Example: the old slot is 08:00–10:00. A new start at 09:00 counts as forward and
                // pushes later tasks back. A start at 11:00 leaves a gap, which is re-planned from
                // 08:00.
                var isForward = task.StartTime <= oldEnd;
                if (isForward)
                {
                    updateResult = this.Sim.ProdTaskController.ResetBehindScheduing(task, snapshots, newFa, excludeIds);
                }
                else
                {
                    // Automatic clearance is switched off for this re-plan, so false is what gets
                    // passed, and the setting is restored afterwards.
                    bool autoClear = this.Sim.Settings.IsAutomaticClearance;
                    if (autoClear)
                    {
                        this.Sim.Settings.IsAutomaticClearance = false;
                    }

                    updateResult = this.Sim.ProdTaskController.ResetBehindScheduing(oldStart, oldStart, snapshots, newFa.ID, this.Sim.Settings.IsAutomaticClearance, excludeIds, true);
                    this.Sim.Settings.IsAutomaticClearance = autoClear;
                }

                updateResult.Add(task);
            }

            // The moved task can appear in updateResult more than once, and Distinct keeps one
            // copy.
            return updateResult.Distinct().ToList();
        }

        /// <summary>
        /// Candidates are tasks that are not removed, not read-only, start at or after dt and sit
        /// on this resource.
        /// </summary>
        public virtual List<ProductionTask> GetFacilityDeletableTasks(DateTime dt, Facility fa)
        {
            var sources = this.Sim.DicAllProdTask.Values.Where(x =>
                x.OperateType != DBOperateType.Remove && x.StartTime >= dt && !x.IsReadonly && x.ResourceID == fa.ID);
            return this.GetDeletableTasks(sources);
        }
        /// <summary>
        /// Same filter as above, but it covers every resource in the facility's workshop.
        /// </summary>
        public virtual List<ProductionTask> GetWorkshopDeletableTasks(DateTime dt, Facility fa)
        {
            var resourceIds = this.Sim.DicAllFacility.Values.Where(p => p.WorkShopID == fa.WorkShopID).Select(p => p.ID).ToList();
            var sources = this.Sim.DicAllProdTask.Values.Where(x =>
                x.OperateType != DBOperateType.Remove && x.StartTime >= dt && !x.IsReadonly && resourceIds.Contains(x.ResourceID));
            return this.GetDeletableTasks(sources);
        }


        public virtual List<ProductionTask> GetDeletableTasks(DateTime dt)
        {
            var sources = this.Sim.DicAllProdTask.Values.Where(x =>
                x.OperateType != DBOperateType.Remove && x.StartTime >= dt && !x.IsReadonly);
            return this.GetDeletableTasks(sources);
        }

        /// <summary>
        /// A candidate is dropped when any of its successor tasks is read-only, because deleting
        /// the candidate would also delete those successors.
        /// </summary>
        protected virtual List<ProductionTask> GetDeletableTasks(IEnumerable<ProductionTask> sources)
        {
            List<ProductionTask> result = sources.ToList();

            foreach (ProductionTask t in sources)
            {
                var postpositions = this.Sim.ProdTaskPool.GetPostpositionTasks(t);
                if (postpositions.Any(p => p.IsReadonly))
                {
                    result.Remove(t);
                }
            }

            return result;
        }

        /// <summary>
        /// Successors are deleted first, recursively, so the returned list runs from the deepest
        /// successor to this task. If any task in the chain is locked or not Ready, the exception
        /// stops the deletion partway.
        /// </summary>
        public virtual List<ProductionTask> DeleteTask(ProductionTask task, SchedulingSnapshotCollection snapshots)
        {
            List<ProductionTask> iTor = new List<ProductionTask>();
            var remainderTasks = this.Sim.ProdTaskPool.GetPostpositionTasks(task);

            foreach (ProductionTask t in remainderTasks)
            {
                iTor.AddRange(this.DeleteTask(t, snapshots));
            }

            this.DoDeleteTask(task, snapshots);
            iTor.Add(task);
            return iTor;
        }

        public virtual void DoDeleteTask(ProductionTask task, SchedulingSnapshotCollection snapshots)
        {
            // Both checks throw before a snapshot is created, so a refused delete leaves no
            // record.
            if (task.IsLocked)
            {
                throw new ValidationException("任务[{0}]已锁定，不能删除".L10N().FormatArgs(task.Code));
            }

            if (task.Status != TaskPlanStatus.Ready)
            {
                throw new ValidationException("任务[{0}]状态为[{1}]，不能删除".L10N().FormatArgs(task.Code, task.Status.ToLabel()));
            }

            // The snapshot is created before removal so it holds the old values. It is flagged as
            // a delete, and SaveNewValues captures the state after removal.
            var snapshot = snapshots.CreateSnapshot<TaskAddRemoveSnapshot, ProductionTask>(task);
         
                TaskAddRemoveSnapshot r = snapshot as TaskAddRemoveSnapshot;
                if (r != null)
                {
                    r.IsDelete = true;
                }
          
            this.Sim.ProdTaskPool.RemoveTask(task);
            snapshot.SaveNewValues();
        }

        /// <summary>
        /// The ca list holds every task already handled, so shared predecessors or successors are
        /// processed once.
        /// </summary>
        public virtual void LockTasks(IEnumerable<ProductionTask> tasks, bool isLock, SchedulingSnapshotCollection snapshots)
        {
            var ca = new List<ProductionTask>();

            foreach (ProductionTask item in tasks)
            {
                if (ca.Contains(item))
                {
                    continue;
                }

                var subItems = new List<ProductionTask>();
                subItems.Add(item);

                // With this setting on, locking also locks all predecessor tasks and unlocking
                // also unlocks all successors. A locked task therefore never has unlocked
                // predecessors.
                if (this.Sim.Settings.IsLockUnLockAbount)
                {
                    if (isLock)
                    {
                        subItems.AddRange(this.Sim.ProdTaskPool.GetAllPrepositionTasks(item));
                    }
                    else
                    {
                        subItems.AddRange(this.Sim.ProdTaskPool.GetAllPostpositionTasks(item));
                    }
                }

                // Tasks that are not authorized are left unchanged and are not added to ca.
                foreach (ProductionTask subItem in subItems.Where(p => p.IsAuthorized))
                {
                    if (ca.Contains(subItem))
                    {
                        continue;
                    }

                    this.DoLock(subItem, snapshots, isLock);
                    ca.Add(subItem);
                }
            }
        }

        protected virtual void DoLock(ProductionTask task, SchedulingSnapshotCollection snapshots, bool isLock)
        {
            // Started tasks, tasks before the frozen date, unauthorized tasks and tasks already in
            // the requested state are skipped, and no snapshot is taken for them.
            if (!(task.Status != TaskPlanStatus.Task_Start && task.StartTime >= this.Sim.DateFrozenArea && task.IsAuthorized)
                || task.IsLocked == isLock)
            {
                return;
            }

            var sp = snapshots.CreateSnapshot<TaskLockSnapshot, ProductionTask>(task);
            task.IsLocked = isLock;
            task.MarkChanged();

            TaskLockSnapshot t = sp as TaskLockSnapshot;
            if (t != null)
            {
                // The operate type is read after MarkChanged, so the snapshot stores the type as
                // it stands after the change.
                t.NewOperateType = task.OperateType;
            }
        }

        public virtual void SubResourceBarChanged(ProductionTask task, SchedulingSnapshotCollection snapshots, SpecifiedMouldBarViewModel newSubResourceBar)
        {
            var sp = snapshots.CreateSnapshot<TaskDataSnapshot, ProductionTask>(task);

            task.MouldBarId = newSubResourceBar.SubResourceBarId;
            task.MouldBarCode = newSubResourceBar.SubResourceBarCode;

            // Tasks after this one on its resource are re-planned from its start, with automatic
            // clearance off and no exclusions.
            this.ResetBehindScheduing(task.StartTime, task.StartTime, snapshots, task.ResourceID, false, new List<string>(),true);
            task.MarkChanged();
            sp.SaveNewValues();
        }
    }
}
