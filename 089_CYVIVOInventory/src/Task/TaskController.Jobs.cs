/*
 * Holds TaskManagement queries and bulk state changes used by scheduling, bill processing,
 * scanning and operator tracking. GetTaskState makes a task New when its release date is in the
 * future, and Released otherwise. GetTaskManagementsForJob returns New tasks with a release date,
 * oldest first. ExecuteTaskAllotRule moves Released tasks that have operators to Assigned, and
 * ExecutingTasks moves tasks to Executing. Lookups skip tasks in EndStates, and batch methods
 * deduplicate ids, return early when none remain, and save all changed tasks with one RF.Save.
 * SaveTask and SaveTaskActOperator change only in-memory entities and leave saving to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务控制器：调度下达、整单状态、作业查询与实际作业人员
    /// </summary>
    public partial class TaskController
    {
        /// <summary>
        /// 生成任务时按采集数据补充任务的字段（保存前调用）：默认记下单据的播种方式，专门的任务控制器可改写
        /// </summary>
        public virtual void SaveTask(TaskManagement task, TaskCollectData taskCollectData)
        {
            // If the collect data's BaseTransactionData has been set to null, SowType becomes null
            // instead of throwing.
            task.SowType = taskCollectData.BaseTransactionData?.SowType;
        }

        /// <summary>
        /// 按下达时间定任务状态：下达时间未到为新建（由调度到时下达），否则为已下达
        /// </summary>
        protected virtual TaskState GetTaskState(TaskManagement task)
        {
            // Only a release date strictly later than now gives New. A null date, or one at or
            // before now, gives Released. For example, a release date one hour ahead gives New,
            // and one a minute ago gives Released.
            return task.ReleaseDate.HasValue && task.ReleaseDate.Value > DateTime.Now ? TaskState.New : TaskState.Released;
        }

        /// <summary>
        /// 校验任务能否作业：任务须存在，且未结束（完成、关闭、取消）、未冻结
        /// </summary>
        public virtual void ValidateTask(TaskManagement task)
        {
            // Checked first, so the state checks below never dereference a null task.
            if (task == null)
                throw new ValidationException("任务不存在".L10N());
            // Ended tasks are rejected before the frozen check, so an ended task reports "ended"
            // even if it is also flagged otherwise.
            if (EndStates.Contains(task.State))
                throw new ValidationException("任务[{0}]已结束，不能作业".L10nFormat(task.No));
            if (task.State == TaskState.Frozen)
                throw new ValidationException("任务[{0}]已冻结，不能作业".L10nFormat(task.No));
        }

        /// <summary>
        /// 扫描作业用：任务组内某作业类型未结束的任务，按物料、扩展属性名、建议批次、建议来源库位与LPN匹配（给出时）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagementsForScan(double? taskGroupId, double? itemId, string itemExtPropName, double? lotId,
            double? storageLocationId, string lpn, OperationType operationType)
        {
            // EndStates is copied to a list so the query's Contains works on a concrete
            // collection.
            var ends = EndStates.ToList();
            var query = Query<TaskManagement>().Where(p => p.OperationType == operationType && !ends.Contains(p.State));
            // Each optional condition is added only when its argument is given. A null id, or a
            // null or empty string, leaves that field unrestricted.
            if (taskGroupId.HasValue) query.Where(p => p.TaskGroupId == taskGroupId.Value);
            if (itemId.HasValue) query.Where(p => p.ItemId == itemId.Value);
            if (!string.IsNullOrEmpty(itemExtPropName)) query.Where(p => p.ItemExtPropName == itemExtPropName);
            if (lotId.HasValue) query.Where(p => p.SuggestLotId == lotId.Value);
            if (storageLocationId.HasValue) query.Where(p => p.SuggestFromLocId == storageLocationId.Value);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.SuggestFromLpn == lpn);
            // Loads view properties, so callers can show the tasks without extra queries.
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 开始执行任务：未结束、未冻结的任务改为执行中，记下开始时间（已有的不改）
        /// </summary>
        public virtual void ExecutingTasks(List<double> taskIds)
        {
            // Duplicate ids are removed. A null or empty list returns before any query.
            var ids = (taskIds ?? new List<double>()).Distinct().ToList();
            if (ids.Count == 0) return;
            // Unlike ValidateTask, ended or frozen tasks are skipped silently here instead of
            // raising an error.
            var skip = EndStates.Concat(new[] { TaskState.Frozen }).ToList();
            // One timestamp is taken, so every task started in this call gets the same BeginDate.
            var now = DateTime.Now;
            var tasks = ids.SplitContains(part => Query<TaskManagement>().Where(p => part.Contains(p.Id) && !skip.Contains(p.State)).ToList());
            foreach (var task in tasks)
            {
                task.State = TaskState.Executing;
                // A task that already has a BeginDate keeps it.
                task.BeginDate = task.BeginDate ?? now;
            }
            // All tasks are saved in one call after the loop. No task is saved if an exception
            // occurs earlier.
            RF.Save(tasks);
        }

        /// <summary>
        /// 单据明细下某作业类型、仍为已下达状态的任务；没有时为空
        /// </summary>
        public virtual TaskManagement GetReleaseTaskManagementsFromDtlId(double billDtlId, OperationType operationType)
        {
            // With no ordering applied, any one of several matching Released tasks may be
            // returned.
            return Query<TaskManagement>()
                .Where(p => p.BillDtlId == billDtlId && p.OperationType == operationType && p.State == TaskState.Released)
                .FirstOrDefault();
        }

        /// <summary>
        /// 单据明细下某作业类型的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagementsFromDtlIds(List<double> billDtlIds, OperationType operationType)
        {
            // A null list becomes empty. The ids are cast to double? before the batched Contains
            // query on BillDtlId.
            var ids = (billDtlIds ?? new List<double>()).Distinct().Cast<double?>().ToList();
            return ids.SplitContains(part => Query<TaskManagement>()
                .Where(p => part.Contains(p.BillDtlId) && p.OperationType == operationType)
                .ToList());
        }

        /// <summary>
        /// 单据明细下的任务（filter 可再限定）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(OrderType orderType, List<double> billDtlIds, Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            // This overload differs from the one taking source ids only by the third parameter's
            // type. A literal null as the third argument must be cast so the compiler can choose
            // between them.
            return GetBillDtlTaskManagements(orderType, billDtlIds, filter);
        }

        /// <summary>
        /// 整张单据下的任务（filter 可再限定）
        /// </summary>
        public virtual EntityList<TaskManagement> GetBillTaskManagements(OrderType orderType, double billId, Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            // Matches the whole bill by BillId rather than by detail ids. The filter runs on the
            // same queryer before the list is loaded.
            var query = Query<TaskManagement>().Where(p => p.OrderType == orderType && p.BillId == billId);
            filter?.Invoke(query);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 关闭单据明细下未结束的任务
        /// </summary>
        public virtual void CloseBillDtlTasks(OrderType orderType, List<double> billDtlIds)
        {
            // Delegates to CloseTask with the same order type and detail ids.
            CloseTask(orderType, billDtlIds);
        }

        /// <summary>
        /// 把单据明细下的任务（filter 可再限定）改为指定状态，action 可再改其它字段
        /// </summary>
        public virtual void UpdateTaskState(OrderType orderType, List<double> billDtlIds, TaskState state, Action<TaskManagement> action = null,
            Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            // Delegates to UpdateBillDtlTaskState, passing state, action and filter through
            // unchanged.
            UpdateBillDtlTaskState(orderType, billDtlIds, state, action, filter);
        }

        /// <summary>
        /// 把任务的作业人员改为指定人员（原有作业人员移除）
        /// </summary>
        public virtual void UpdateTaskOp(List<double> taskIds, double employeeId)
        {
            // Null or empty input returns early, and duplicates are dropped.
            var ids = (taskIds ?? new List<double>()).Distinct().ToList();
            if (ids.Count == 0) return;
            var options = new EagerLoadOptions().LoadWith(TaskManagement.OperatorListProperty);
            var tasks = ids.SplitContains(part => Query<TaskManagement>().Where(p => part.Contains(p.Id)).ToList(options));
            foreach (var task in tasks)
            {
                // Clearing first means each task ends with exactly one operator, the given
                // employee, whatever it had before.
                task.OperatorList.Clear();
                task.OperatorList.Add(new TaskOperator { EmployeeId = employeeId });
            }
            RF.Save(tasks);
        }

        /// <summary>
        /// 调度要下达的任务：新建且定了下达时间的任务（含作业人员）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagementsForJob()
        {
            // Ordered by release date, earliest first. A task already past its release date but
            // still New is included too.
            return Query<TaskManagement>()
                .Where(p => p.State == TaskState.New && p.ReleaseDate != null)
                .OrderBy(p => p.ReleaseDate)
                .ToList(new EagerLoadOptions().LoadWith(TaskManagement.OperatorListProperty));
        }

        /// <summary>
        /// 把整张单据下的任务（filter 可再限定）改为指定状态，action 可再改其它字段
        /// </summary>
        public virtual void UpdateBillTaskState(OrderType orderType, double billId, TaskState state, Action<TaskManagement> action = null,
            Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            var query = Query<TaskManagement>().Where(p => p.OrderType == orderType && p.BillId == billId);
            filter?.Invoke(query);
            // No ended-state exclusion is applied here, so ended tasks are changed as well unless
            // the filter removes them.
            var tasks = query.ToList();
            foreach (var task in tasks)
            {
                task.State = state;
                // The action runs after the state is set, so it can read the new state or override
                // it.
                action?.Invoke(task);
            }
            RF.Save(tasks);
        }

        /// <summary>
        /// 某仓库某作业类型的待作业任务，可按任务组、任务限定；复盘时已完成的任务也在内，predicate 可再限定
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagementData(OperationType operationType, double warehouseId, double? taskGroupId,
            double? taskId = null, bool isRecount = false, Action<IEntityQueryer<TaskManagement>> predicate = null)
        {
            // In a recount only Closed and Canceled are excluded, so completed tasks are returned.
            // Otherwise every state in EndStates is excluded.
            var excluded = isRecount
                ? new List<TaskState> { TaskState.Closed, TaskState.Canceled }
                : EndStates.ToList();
            // A task matches when the warehouse is either its source or its target, so a move
            // inside one warehouse appears once, not twice.
            var query = Query<TaskManagement>()
                .Where(p => p.OperationType == operationType && (p.FromWarehouseId == warehouseId || p.ToWarehouseId == warehouseId))
                .Where(p => !excluded.Contains(p.State));
            if (taskGroupId.HasValue) query.Where(p => p.TaskGroupId == taskGroupId.Value);
            if (taskId.HasValue) query.Where(p => p.Id == taskId.Value);
            predicate?.Invoke(query);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 执行任务分配：已下达且指定了作业人员的任务分配给这些人员（状态改为已分配）；
        /// 未指定人员的任务保持已下达，由作业人员领取。任务按Id重新读取，只处理仍为已下达的任务
        /// </summary>
        public virtual void ExecuteTaskAllotRule(IEnumerable<TaskManagement> tasks)
        {
            // Null tasks and duplicate ids are dropped. Only ids are used, because tasks are
            // reloaded from the database.
            var ids = (tasks ?? Enumerable.Empty<TaskManagement>()).Where(p => p != null).Select(p => p.Id).Distinct().ToList();
            if (ids.Count == 0) return;
            var options = new EagerLoadOptions().LoadWith(TaskManagement.OperatorListProperty);
            // Reloading with the Released filter skips tasks whose state changed since the caller
            // read them.
            var current = ids.SplitContains(part => Query<TaskManagement>()
                .Where(p => part.Contains(p.Id) && p.State == TaskState.Released)
                .ToList(options));
            var allotted = new EntityList<TaskManagement>();
            foreach (var task in current)
            {
                // Tasks with no operators stay Released and are left out of the save.
                if (task.OperatorList.Count == 0) continue;
                task.State = TaskState.Assigned;
                allotted.Add(task);
            }
            // Nothing is saved when no task qualified.
            if (allotted.Count > 0) RF.Save(allotted);
        }

        /// <summary>
        /// 建议目标站台为该站台、尚未结束的任务数（分配站台时取任务最少的站台）
        /// </summary>
        public virtual int GetTaskManagementsForSuggestToStation(string stationCode)
        {
            var ends = EndStates.ToList();
            // Counts in the database without loading entities. The count is compared across
            // stations to pick the least loaded one.
            return Query<TaskManagement>().Where(p => p.SuggestToStation == stationCode && !ends.Contains(p.State)).Count();
        }

        /// <summary>
        /// 设备（WCS）调度时批量更新任务：调用方给出 Set 与附加的 Where
        /// </summary>
        public virtual void UpdateWcsTasks(List<double> taskIds, Action<EntityUpdater<TaskManagement>> update)
        {
            // Delegates to UpdateTasks. The caller's update callback decides which fields are set
            // and what extra conditions apply.
            UpdateTasks(taskIds, update);
        }

        /// <summary>
        /// 记下任务的实际作业人员（加入任务的作业人员列表，由调用方保存任务）
        /// </summary>
        public virtual void SaveTaskActOperator(TaskManagement task, List<double> employeeIds)
        {
            // A null task or null id list does nothing. Nothing is saved here.
            if (task == null || employeeIds == null) return;
            foreach (var employeeId in employeeIds.Distinct())
            {
                var op = task.OperatorList.FirstOrDefault(p => p.EmployeeId == employeeId);
                // An existing operator is only flagged as actual, so repeating the call adds no
                // duplicate rows. For example, for operators [A] and ids [A, B], A is flagged and
                // B is added as actual.
                if (op == null) task.OperatorList.Add(new TaskOperator { EmployeeId = employeeId, IsActual = true });
                else op.IsActual = true;
            }
        }
    }
}
