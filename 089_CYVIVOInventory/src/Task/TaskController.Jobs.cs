using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务控制器：调度下达、整单状态、作业查询与实际作业人员
    /// </summary>
    public partial class TaskController
    {
        /// <summary>
        /// 调度要下达的任务：新建且定了下达时间的任务（含作业人员）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagementsForJob()
        {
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
            var tasks = query.ToList();
            foreach (var task in tasks)
            {
                task.State = state;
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
            var excluded = isRecount
                ? new List<TaskState> { TaskState.Closed, TaskState.Canceled }
                : EndStates.ToList();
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
            var ids = (tasks ?? Enumerable.Empty<TaskManagement>()).Where(p => p != null).Select(p => p.Id).Distinct().ToList();
            if (ids.Count == 0) return;
            var options = new EagerLoadOptions().LoadWith(TaskManagement.OperatorListProperty);
            var current = ids.SplitContains(part => Query<TaskManagement>()
                .Where(p => part.Contains(p.Id) && p.State == TaskState.Released)
                .ToList(options));
            var allotted = new EntityList<TaskManagement>();
            foreach (var task in current)
            {
                if (task.OperatorList.Count == 0) continue;
                task.State = TaskState.Assigned;
                allotted.Add(task);
            }
            if (allotted.Count > 0) RF.Save(allotted);
        }

        /// <summary>
        /// 建议目标站台为该站台、尚未结束的任务数（分配站台时取任务最少的站台）
        /// </summary>
        public virtual int GetTaskManagementsForSuggestToStation(string stationCode)
        {
            var ends = EndStates.ToList();
            return Query<TaskManagement>().Where(p => p.SuggestToStation == stationCode && !ends.Contains(p.State)).Count();
        }

        /// <summary>
        /// 设备（WCS）调度时批量更新任务：调用方给出 Set 与附加的 Where
        /// </summary>
        public virtual void UpdateWcsTasks(List<double> taskIds, Action<EntityUpdater<TaskManagement>> update)
        {
            UpdateTasks(taskIds, update);
        }

        /// <summary>
        /// 记下任务的实际作业人员（加入任务的作业人员列表，由调用方保存任务）
        /// </summary>
        public virtual void SaveTaskActOperator(TaskManagement task, List<double> employeeIds)
        {
            if (task == null || employeeIds == null) return;
            foreach (var employeeId in employeeIds.Distinct())
            {
                var op = task.OperatorList.FirstOrDefault(p => p.EmployeeId == employeeId);
                if (op == null) task.OperatorList.Add(new TaskOperator { EmployeeId = employeeId, IsActual = true });
                else op.IsActual = true;
            }
        }
    }
}
