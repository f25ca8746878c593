/*
 * Claims a task for the logged-in user. The task is loaded with its operator list and checked by
 * ValidateTask. It is then moved to Executing with the claimer and start time recorded, the
 * claimer is added as an operator if missing, and the task is saved.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务控制器：领取任务
    /// </summary>
    public partial class TaskController
    {
        /// <summary>
        /// 领取任务：任务须能作业（见 ValidateTask）；isCheckSecond 为真时，已被他人领取执行中的任务不能再领。
        /// 领取后任务为执行中，记下领取人与开始时间（已有的不改），当前登录人加入作业人员
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="isCheckSecond">是否校验他人已领取</param>
        public virtual TaskManagement ExecutingTask(double taskId, bool isCheckSecond)
        {
            var task = Query<TaskManagement>().Where(p => p.Id == taskId)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(TaskManagement.OperatorListProperty));
            ValidateTask(task);
            var employeeId = AppRuntime.IdentityId;
            // The conflict check applies only when all of these hold: the flag is set, the task is
            // already executing, and it was claimed by someone else. A task in any other state is
            // simply taken over.
            if (isCheckSecond && task.State == TaskState.Executing && task.GetById.HasValue && task.GetById.Value != employeeId)
                throw new ValidationException("任务[{0}]已被他人领取".L10nFormat(task.No));
            task.State = TaskState.Executing;
            // Keeps an existing BeginDate, so claiming a task again does not reset when work
            // started.
            task.BeginDate = task.BeginDate ?? DateTime.Now;
            // GetById is always overwritten, so without isCheckSecond a second user replaces the
            // first claimer.
            task.GetById = employeeId;
            if (!task.OperatorList.Any(p => p.EmployeeId == employeeId))
                task.OperatorList.Add(new TaskOperator { EmployeeId = employeeId });
            RF.Save(task);
            return task;
        }
    }
}
