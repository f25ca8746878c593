namespace CYVIVO.DataSync.DataSyncTasks
{
    using CYVIVO.DataSync.Core;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using System;

    public class DataSyncTaskController : DomainController
    {
        public virtual void CreateDataSyncTask(string context, Type dataSyncHandlerType)
        {
            // Rejects handler types not derived from DataSyncCatchHandlerBase at creation time,
            // because DataSyncCatchJob later instantiates SyncHandlerName and would throw on them.
            if (!typeof(DataSyncCatchHandlerBase).IsAssignableFrom(dataSyncHandlerType))
                throw new ValidationException("数据同步不是DataSyncCatchHandlerBase类型".L10N());


            var task = new DataSyncTask()
            {
                Contexts = context,
                SyncHandlerName = dataSyncHandlerType.GetQualifiedName(),
                TaskStatus = TaskState.Todo,
            };

            RepositoryFactory.Save(task);
        }

        public virtual EntityList<DataSyncTask> GetToDoDataSyncTasks(PagingInfo pagingInfo)
        {
            var queryer = Query<DataSyncTask>()
                .Where(p => p.TaskStatus == TaskState.Todo);

            //下次可运行时间为空或者小于当前时间的
            queryer.Where(p => p.NextExecTime == null || p.NextExecTime < DateTime.Now);

            queryer.OrderBy(p => p.FailTimes);//按失败次数最低先执行

            var tasks = queryer.ToList(pagingInfo);

            return tasks;
        }

        public virtual void FinishTask(double taskId)
        {
            // Sets only the status column through a direct update, without loading the entity.
            DB.Update<DataSyncTask>()
                .Set(p => p.TaskStatus, TaskState.Finished)
                .Where(p => p.Id == taskId)
                .Execute();
        }

        /// <summary>
        /// 更新任务为错误状态
        /// </summary>
        /// <param name="taskId">任务信息</param>
        /// <param name="errMsg">错误信息</param>
        public virtual void UpdateTaskError(double taskId, string errMsg)
        {
            // A task id that no longer exists is ignored.
            var task = RF.GetById<DataSyncTask>(taskId);
            if (task == null)
                return;
            //失败三次设置为一小时后执行，失败十次取消任务
            if (task.FailTimes + 1 >= 3)
                task.NextExecTime = DateTime.Now.AddHours(1);

            if (task.FailTimes + 1 >= 10)
                task.TaskStatus = TaskState.Canceled;

            // The thresholds compare the count after this failure. Example: FailTimes 2 becomes 3,
            // so NextExecTime moves one hour ahead. FailTimes 9 becomes 10, so the task is also
            // canceled and never fetched again.
            task.FailTimes++;
            task.FailReason = errMsg != null && errMsg.Length > 1000 ? errMsg.Substring(0, 1000) : errMsg;
            RepositoryFactory.Save(task);
        }
    }
}
