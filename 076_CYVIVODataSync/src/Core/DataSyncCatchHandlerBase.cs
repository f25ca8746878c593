/*
 * Base for pull-style sync handlers. Execute passes the task's Contexts string to the subclass's
 * SyncData and returns its success flag. OnError logs the exception, counts the failure on the
 * task and saves it.
 */
namespace CYVIVO.DataSync.Core
{
    using CYVIVO.DataSync.DataSyncTasks;
    using System;
    using CYVIVO.Domain; 

    /// <summary>
    /// 抓取方式的数据同步处理器基类
    /// </summary>
    public abstract class DataSyncCatchHandlerBase
    {
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="task"></param>
        public virtual bool Execute(DataSyncTask task)
        {
            var result = SyncData(task.Contexts);
            return result;
        }

        protected abstract bool SyncData(string context);

        protected virtual void OnError(DataSyncTask task, Exception ex)
        {
            AppRuntime.Logger.Error(ex);

            task.FailTimes++;
            // Caps the stored reason at 1000 characters, the FailReason column length set in
            // DataSyncTaskConfig.
            task.FailReason = ex.Message != null && ex.Message.Length > 1000 ? ex.Message.Substring(0, 1000) : ex.Message;
            RepositoryFactory.Save(task);
        }
    }
}
