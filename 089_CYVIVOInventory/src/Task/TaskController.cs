/*
 * Creates warehouse tasks from collected stock movements, finds them by operation type, warehouse,
 * bill line, group, LPN or id, and moves them between states. Creation goes through BuildTasks,
 * which validates each input and turns every stock movement into one task; the public creators
 * then save the whole batch, and the auto-finish path first copies suggested values into actual
 * ones. Several list queries remove duplicate keys and split them into chunks of 1000 per
 * statement. State changes either load entities, edit them and save them through
 * UpdateBillDtlTaskState, or issue bulk updates through UpdateTasks. FinishTask adds up actual
 * quantities and marks a task Finished once they reach its planned quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 仓库作业任务控制器：生成、查询、完成、关闭任务
    /// </summary>
    public partial class TaskController : DomainController
    {
        /// <summary>
        /// 已结束（不再作业）的任务状态
        /// </summary>
        protected static readonly TaskState[] EndStates = { TaskState.Finished, TaskState.Closed, TaskState.Canceled };

        #region 生成

        /// <summary>
        /// 生成新的任务号
        /// </summary>
        public virtual string GetTaskNo()
        {
            // The number is "TK", then the current local date as yyyyMMdd, then the next generated
            // id formatted with no fractional digits. The id supplies uniqueness, because the date
            // part repeats all day.
            return "TK" + DateTime.Now.ToString("yyyyMMdd") + IdGenerator.Next(typeof(TaskManagement)).ToString("0");
        }

        /// <summary>
        /// 按采集数据生成任务
        /// </summary>
        public virtual EntityList<TaskManagement> CreateTask(TaskCollectData data)
        {
            return CreateTask(new List<TaskCollectData> { data });
        }

        /// <summary>
        /// 按采集数据生成任务：每条库存移动一个任务，保存后返回
        /// </summary>
        public virtual EntityList<TaskManagement> CreateTask(List<TaskCollectData> datas)
        {
            // Nothing is saved unless every input passes validation, because BuildTasks throws
            // before RF.Save is reached.
            var tasks = BuildTasks(datas);
            RF.Save(tasks);
            return tasks;
        }

        /// <summary>
        /// 生成即完成的任务（实际值取建议值）
        /// </summary>
        public virtual EntityList<TaskManagement> CreateAutoFinishTask(TaskCollectData data)
        {
            return CreateAutoFinishTask(new List<TaskCollectData> { data });
        }

        /// <summary>
        /// 生成即完成的任务（实际值取建议值）
        /// </summary>
        public virtual EntityList<TaskManagement> CreateAutoFinishTask(List<TaskCollectData> datas)
        {
            var tasks = BuildTasks(datas);
            var now = DateTime.Now;
            foreach (var task in tasks)
            {
                // The suggested values are taken as the actual result: full quantity, suggested
                // lot, and suggested locations and LPNs.
                task.ActualQty = task.Qty;
                task.ActualLotId = task.SuggestLotId;
                task.ActualFromLocId = task.SuggestFromLocId;
                task.ActualFromLpn = task.SuggestFromLpn;
                task.ActualToLocId = task.SuggestToLocId;
                task.ActualToLpn = task.SuggestToLpn;
                // All tasks in the batch share one timestamp, and begin and end are equal because
                // no execution time elapses.
                task.BeginDate = now;
                task.EndDate = now;
                task.State = TaskState.Finished;
                // The assigned operators are recorded as the people who actually did the work.
                foreach (var op in task.OperatorList) op.IsActual = true;
            }
            RF.Save(tasks);
            return tasks;
        }

        private EntityList<TaskManagement> BuildTasks(List<TaskCollectData> datas)
        {
            var tasks = new EntityList<TaskManagement>();
            var now = DateTime.Now;
            // A null list gives an empty result. An exception part way through discards tasks
            // already built in this call, because the callers save only after BuildTasks returns.
            foreach (var data in datas ?? new List<TaskCollectData>())
            {
                if (data.Item == null) throw new ValidationException("生成任务时物料不能为空".L10N());
                // The lot can be missing only when the data sets IsAllowEmptyLot; the item is
                // always required.
                if (data.Lot == null && !data.IsAllowEmptyLot)
                    throw new ValidationException("物料[{0}]生成任务时批次不能为空".L10nFormat(data.Item.Code));
                // Without base transaction data, the bill and transaction fields come from a fresh
                // default instance instead of failing on null.
                var b = data.BaseTransactionData ?? new TransactionProcessing.BaseTransactionData();
                // Each stock movement becomes its own task, and the dictionary key is stored as
                // TaskSourceId. FinishTask later uses that key, together with order type and bill
                // line, to find the task again.
                foreach (var pair in data.StockTransList)
                {
                    var trans = pair.Value;
                    // The state defaults to Released and the release date defaults to now. The
                    // onhand state of the movement wins over the bill's. The warehouses given in
                    // the data win over the ones looked up from the movement's locations.
                    var task = new TaskManagement
                    {
                        No = GetTaskNo(),
                        State = data.TaskState ?? TaskState.Released,
                        OperationType = data.operationType,
                        Level = b.TaskLevel,
                        OrderType = b.OrderType,
                        TransactionType = b.TransactionType,
                        TransactionId = b.TransactionId,
                        BillId = b.BillId,
                        BillNo = b.BillNo,
                        BillDtlId = b.BillDetailId,
                        BillDtlNo = b.BillDetailNo,
                        SecondBillDtlNo = data.SecondLineNo,
                        TaskSourceId = pair.Key,
                        StorerCode = b.StorerCode,
                        ProjectNo = b.ProjectNo,
                        TaskNo = b.TaskNo,
                        ItemId = data.Item.Id,
                        SuggestLotId = data.Lot?.Id,
                        ItemExtProp = data.ItemExtProp,
                        ItemExtPropName = data.ItemExtPropName,
                        OnhandState = trans.FromOnhandState ?? b.OnhandState,
                        SuggestFromLocId = trans.FromLocationId,
                        SuggestFromLpn = trans.FromLpn,
                        SuggestToLocId = trans.ToLocationId,
                        SuggestToLpn = trans.ToLpn,
                        FromWarehouseId = data.FromWarehouseId ?? WarehouseOf(trans.FromLocationId),
                        ToWarehouseId = data.ToWarehouseId ?? WarehouseOf(trans.ToLocationId),
                        FromAreaId = data.FromAreaId,
                        Qty = trans.Qty,
                        TaskGroupId = data.TaskGroupId,
                        SuggestFromStation = data.SuggestFromStation,
                        SuggestToStation = data.SuggestToStation,
                        ActualFromStation = data.ActualFromStation,
                        ActualToStaion = data.ActualToStaion,
                        ReleaseDate = data.ReleaseDate ?? now,
                        GetById = data.GetById,
                    };
                    // Duplicate employee ids are removed, so each employee gets at most one
                    // operator row per task.
                    foreach (var employeeId in data.EmployeeIdList.Distinct())
                        task.OperatorList.Add(new TaskOperator { EmployeeId = employeeId });
                    // SaveTask runs before the task joins the result list. The batch as a whole is
                    // persisted by the caller's RF.Save.
                    SaveTask(task, data);
                    tasks.Add(task);
                }
            }
            return tasks;
        }

        /// <summary>
        /// 库位所在的仓库：采集数据未给出任务的仓库时取它（上架、拣货的任务列表按仓库查）
        /// </summary>
        private static double? WarehouseOf(double? locationId)
            => locationId.HasValue ? RF.GetById<CYVIVO.Warehouses.StorageLocation>(locationId.Value)?.WarehouseId : null;

        #endregion

        #region 查询

        /// <summary>
        /// 按条件查询任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTasks(Action<IEntityQueryer<TaskManagement>> query)
        {
            // A null callback leaves the query unfiltered, so every task is returned.
            var q = Query<TaskManagement>();
            query?.Invoke(q);
            return q.ToList();
        }

        /// <summary>
        /// 按条件查询任务，按给定的贪婪加载选项加载
        /// </summary>
        public virtual EntityList<TaskManagement> GetTasks(Action<IEntityQueryer<TaskManagement>> query, EagerLoadOptions eagerLoadOptions)
        {
            var q = Query<TaskManagement>();
            query?.Invoke(q);
            return q.ToList(eagerLoadOptions);
        }

        /// <summary>
        /// 执行一次任务：未结束、未冻结的任务改为执行中（记下开始时间），有站点时写入实际目标站点；save 为真时保存
        /// </summary>
        public virtual void ExcuteTasks(IEnumerable<TaskManagement> tasks, bool isExecuting, string toStation, bool save)
        {
            // Tasks in an end state (Finished, Closed, Canceled) or Frozen are left untouched; a
            // null sequence counts as empty.
            var list = (tasks ?? Enumerable.Empty<TaskManagement>()).Where(p => !EndStates.Contains(p.State) && p.State != TaskState.Frozen).ToList();
            if (list.Count == 0) return;
            var now = DateTime.Now;
            foreach (var task in list)
            {
                // With isExecuting false, only the station is written and the state stays as it
                // is. An existing BeginDate is kept, so repeated calls do not reset the start
                // time.
                if (isExecuting)
                {
                    task.State = TaskState.Executing;
                    task.BeginDate = task.BeginDate ?? now;
                }
                if (!string.IsNullOrEmpty(toStation)) task.ActualToStaion = toStation;
            }
            // With save false, the caller must save; the edited objects are the caller's own
            // instances.
            if (save) RF.Save(list);
        }

        /// <summary>
        /// 某作业类型（仓库为空时不限仓库）的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(OperationType operationType, double? warehouseId = null, Action<IEntityQueryer<TaskManagement>> query = null)
        {
            return GetTaskManagements(new List<OperationType> { operationType }, warehouseId, query);
        }

        /// <summary>
        /// 若干作业类型（仓库为空时不限仓库）的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(List<OperationType> operationTypes, double? warehouseId, Action<IEntityQueryer<TaskManagement>> query = null)
        {
            // Duplicate types are removed before the Contains filter. A null list matches nothing.
            var types = (operationTypes ?? new List<OperationType>()).Distinct().ToList();
            var q = Query<TaskManagement>().Where(p => types.Contains(p.OperationType));
            if (warehouseId.HasValue) q.Where(p => p.FromWarehouseId == warehouseId.Value || p.ToWarehouseId == warehouseId.Value);
            query?.Invoke(q);
            return q.ToList();
        }

        /// <summary>
        /// 按一组任务Id取任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(List<double> taskIds)
        {
            // A null or empty id list returns an empty list without any query.
            if (taskIds == null || taskIds.Count == 0) return new EntityList<TaskManagement>();
            return taskIds.SplitContains<TaskManagement, double>(ids => Query<TaskManagement>().Where(p => ids.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 某些任务中指定人员的作业人员记录
        /// </summary>
        public virtual EntityList<TaskOperator> GetOperators(List<double> taskIds, double employeeId)
        {
            var list = new EntityList<TaskOperator>();
            // Ids are deduplicated and sent in chunks of 1000 per query. For example, 2500
            // distinct ids give three queries, of 1000, 1000 and 500 ids.
            var keys = (taskIds ?? new List<double>()).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                list.AddRange(Query<TaskOperator>().Where(p => part.Contains(p.TaskManagementId) && p.EmployeeId == employeeId).ToList());
            }
            return list;
        }

        /// <summary>
        /// 某些任务中指定人员的作业人员记录
        /// </summary>
        public virtual EntityList<TaskOperator> GetOperators(IEnumerable<TaskManagement> tasks, double employeeId)
        {
            // Only the task ids are used, so the tasks need not have their operator lists loaded.
            return GetOperators(tasks.Select(p => p.Id).ToList(), employeeId);
        }

        /// <summary>
        /// 某任务组中指定作业类型、状态且由指定人员作业的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(double taskGroupId, OperationType operationType, TaskState state, double employeeId)
        {
            // Matching tasks are loaded first. Only those for which the employee has an operator
            // row are then kept, which takes a second round of queries through GetOperators.
            var tasks = Query<TaskManagement>().Where(p => p.TaskGroupId == taskGroupId && p.OperationType == operationType && p.State == state).ToList();
            var mine = GetOperators(tasks, employeeId).Select(p => p.TaskManagementId).ToList();
            var list = new EntityList<TaskManagement>();
            list.AddRange(tasks.Where(p => mine.Contains(p.Id)));
            return list;
        }

        private EntityList<TaskManagement> GetBillDtlTasks(OrderType orderType, List<double> billDtlIds, Action<IEntityQueryer<TaskManagement>> filter)
        {
            var list = new EntityList<TaskManagement>();
            var keys = (billDtlIds ?? new List<double>()).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                // The chunk is cast to double? so it can be matched against BillDtlId with
                // Contains. The optional filter is applied to each chunk's query.
                var part = keys.Skip(i).Take(1000).Cast<double?>().ToList();
                var query = Query<TaskManagement>().Where(p => p.OrderType == orderType && part.Contains(p.BillDtlId));
                filter?.Invoke(query);
                list.AddRange(query.ToList());
            }
            return list;
        }

        #endregion

        #region 更新

        /// <summary>
        /// 批量更新任务（调用方给出 Set 与 Where）
        /// </summary>
        public virtual void UpdateTasks(Action<EntityUpdater<TaskManagement>> update)
        {
            // The updater starts with no condition, so the rows changed are exactly those the
            // callback's Where selects.
            var updater = DB.Update<TaskManagement>();
            update(updater);
            updater.Execute();
        }

        /// <summary>
        /// 更新指定任务（调用方给出 Set）
        /// </summary>
        public virtual void UpdateTasks(List<double> taskIds, Action<EntityUpdater<TaskManagement>> update)
        {
            var keys = (taskIds ?? new List<double>()).Distinct().ToList();
            // The callback runs once per chunk of up to 1000 ids, and each chunk executes its own
            // statement. An empty or null list executes nothing.
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                var updater = DB.Update<TaskManagement>().Where(p => part.Contains(p.Id));
                update(updater);
                updater.Execute();
            }
        }

        /// <summary>
        /// 把单据明细下的任务（filter 可再限定）改为指定状态，action 可再改其它字段
        /// </summary>
        public virtual void UpdateBillDtlTaskState(OrderType orderType, List<double> billDtlIds, TaskState state, Action<TaskManagement> action = null,
            Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            // Unlike the bulk UpdateTasks, the tasks are loaded, changed one by one with the
            // optional action, and saved as entities.
            var tasks = GetBillDtlTasks(orderType, billDtlIds, filter);
            foreach (var task in tasks)
            {
                task.State = state;
                action?.Invoke(task);
            }
            RF.Save(tasks);
        }

        /// <summary>
        /// 关闭单据明细下未结束的任务
        /// </summary>
        public virtual void CloseTask(OrderType orderType, List<double> billDtlIds)
        {
            var ends = EndStates.ToList();
            // Only tasks not yet in an end state are closed. The close time and closer come from
            // DateTime.Now and AppRuntime.IdentityId at the moment each task is changed.
            UpdateBillDtlTaskState(orderType, billDtlIds, TaskState.Closed, t =>
            {
                t.CloseDate = DateTime.Now;
                t.CloseById = AppRuntime.IdentityId;
            }, q => q.Where(p => !ends.Contains(p.State)));
        }

        /// <summary>
        /// 完成任务：按单据类型、单据明细、任务来源找到未结束的任务，累计实际数量，记录实际库位/LPN/批次与作业人员
        /// </summary>
        public virtual void FinishTask(List<TaskFinishData> datas)
        {
            // Nothing is saved until every entry has been applied. A missing task throws and
            // leaves all changes in this call unsaved.
            if (datas == null || datas.Count == 0) return;
            var ends = EndStates.ToList();
            var changed = new EntityList<TaskManagement>();
            var now = DateTime.Now;
            foreach (var data in datas)
            {
                // The batch's own changed tasks are searched first, so several entries for the
                // same key add up on one in-memory object instead of reloading a copy without the
                // pending quantity. That search does not check state. Otherwise the unfinished
                // task with the lowest Id is taken.
                var task = changed.FirstOrDefault(p => p.OrderType == data.OrderType && p.BillDtlId == data.BillDtlId && p.TaskSourceId == data.TaskSourceId)
                    ?? Query<TaskManagement>()
                        .Where(p => p.OrderType == data.OrderType && p.BillDtlId == data.BillDtlId && p.TaskSourceId == data.TaskSourceId && !ends.Contains(p.State))
                        .OrderBy(p => p.Id).FirstOrDefault()
                    ?? throw new ValidationException("单据明细[{0}]找不到未完成的任务".L10nFormat(data.BillDtlId));
                if (!changed.Contains(task)) changed.Add(task);

                var trans = data.StockTrans;
                if (trans != null)
                {
                    // A null ActualQty counts as 0. For example, with Qty 10, entries of 4, 4 and
                    // 2 give 4, 8 and then 10.
                    task.ActualQty = (task.ActualQty ?? 0) + trans.Qty;
                    // Each actual location or LPN falls back to the suggested one when the
                    // movement leaves it null.
                    task.ActualFromLocId = trans.FromLocationId ?? task.SuggestFromLocId;
                    task.ActualFromLpn = trans.FromLpn ?? task.SuggestFromLpn;
                    task.ActualToLocId = trans.ToLocationId ?? task.SuggestToLocId;
                    task.ActualToLpn = trans.ToLpn ?? task.SuggestToLpn;
                }
                // The lot resolves in this order: the lot in the data, then a lot already
                // recorded, then the suggested lot.
                task.ActualLotId = data.LotId ?? task.ActualLotId ?? task.SuggestLotId;
                task.BeginDate = task.BeginDate ?? now;
                task.EndDate = now;
                // In the example above, the task stays Executing at 4 and 8 and becomes Finished
                // at 10. If ActualQty is still null, the comparison is false and the task stays
                // Executing.
                task.State = task.ActualQty >= task.Qty ? TaskState.Finished : TaskState.Executing;

                // Listed employees who already have operator rows are marked as actual, and the
                // others are added as new actual rows.
                foreach (var employeeId in data.EmployeeIdList.Distinct())
                {
                    var op = task.OperatorList.FirstOrDefault(p => p.EmployeeId == employeeId);
                    if (op == null) task.OperatorList.Add(new TaskOperator { EmployeeId = employeeId, IsActual = true });
                    else op.IsActual = true;
                }
            }
            RF.Save(changed);
        }

        #endregion

        #region 更多查询与状态变更

        /// <summary>
        /// 统计满足条件的任务数
        /// </summary>
        public virtual int GetTaskManagementCount(Action<IEntityQueryer<TaskManagement>> filter)
        {
            var query = Query<TaskManagement>();
            // A null filter counts every task.
            filter?.Invoke(query);
            return query.Count();
        }

        /// <summary>
        /// 单据明细下的任务（filter 可再限定）
        /// </summary>
        public virtual EntityList<TaskManagement> GetBillDtlTaskManagements(OrderType orderType, List<double> billDtlIds, Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            return GetBillDtlTasks(orderType, billDtlIds, filter);
        }

        /// <summary>
        /// 某仓库若干任务组的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskByGroupIds(double warehouseId, List<double> taskGroupIds)
        {
            // Group ids are deduplicated and cast to double? for the match against TaskGroupId. An
            // empty list returns without a query.
            var groups = (taskGroupIds ?? new List<double>()).Distinct().Cast<double?>().ToList();
            if (groups.Count == 0) return new EntityList<TaskManagement>();
            return Query<TaskManagement>()
                .Where(p => groups.Contains(p.TaskGroupId) && (p.FromWarehouseId == warehouseId || p.ToWarehouseId == warehouseId))
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 建议来源LPN在给定集合中的任务（filter 可再限定）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagementByLpns(List<string> lpns, Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            var list = new EntityList<TaskManagement>();
            // Null and empty LPNs are dropped and duplicates removed before chunking into groups
            // of 1000, so an empty key list makes no query.
            var keys = (lpns ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                var query = Query<TaskManagement>().Where(p => part.Contains(p.SuggestFromLpn));
                filter?.Invoke(query);
                list.AddRange(query.ToList());
            }
            return list;
        }

        /// <summary>
        /// 冻结单据明细下的任务（默认只冻结未结束的任务，filter 给出时按 filter）
        /// </summary>
        public virtual void FrozenTask(OrderType orderType, List<double> billDtlIds, Action<IEntityQueryer<TaskManagement>> filter = null)
        {
            var ends = EndStates.ToList();
            UpdateBillDtlTaskState(orderType, billDtlIds, TaskState.Frozen, t =>
            {
                t.FrozenDate = DateTime.Now;
                t.FrozenById = AppRuntime.IdentityId;
            }, filter ?? (q => q.Where(p => !ends.Contains(p.State))));
        }

        /// <summary>
        /// 下达任务
        /// </summary>
        public virtual void ReleaseTasks(List<double> taskIds)
        {
            var now = DateTime.Now;
            // This is a bulk update with no state condition, so every listed task becomes Released
            // whatever its current state. All of them get the same release time.
            UpdateTasks(taskIds, u => u.Set(p => p.State, TaskState.Released).Set(p => p.ReleaseDate, (DateTime?)now));
        }

        /// <summary>
        /// 撤销完成：单据明细下已完成的任务退回已下达，清除实际数量与结束时间
        /// </summary>
        public virtual void UnFinishTask(OrderType orderType, List<double> billDtlIds)
        {
            // Only Finished tasks are reset. ActualQty becomes 0 so a later FinishTask starts
            // counting again from zero. Begin time, actual locations, lot and operators are left
            // as they were.
            UpdateBillDtlTaskState(orderType, billDtlIds, TaskState.Released, t =>
            {
                t.ActualQty = 0;
                t.EndDate = null;
            }, q => q.Where(p => p.State == TaskState.Finished));
        }

        #endregion
    }
}
