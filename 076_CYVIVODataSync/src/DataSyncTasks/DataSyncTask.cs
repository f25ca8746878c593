/*
 * Persistent record of one pull-style sync job, stored in DATA_SYNC_TASK. Contexts is the input
 * string passed to the handler, and SyncHandlerName is the type name that DataSyncCatchJob
 * resolves with Type.GetType. The remaining fields track state and retries. DataSyncTaskController
 * creates, queries and updates these rows, and DataSyncCatchJob runs them.
 */
namespace CYVIVO.DataSync.DataSyncTasks
{
	using CYVIVO.MetaModel;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.Common;
    using System;
    using CYVIVO.ObjectModel;


    [Serializable]
    [RootEntity]
    [Label("数据同步任务")]
    public class DataSyncTask : DataEntity
    {
        [Label("上下文")]
        public static readonly Property<string> ContextsProperty = P<DataSyncTask>.Register(e => e.Contexts);
        public string Contexts { get => GetProperty(ContextsProperty); set => SetProperty(ContextsProperty, value); }

        [Label("同步处理器类名")]
        [MaxLength(240)]
        public static readonly Property<string> SyncHandlerNameProperty = P<DataSyncTask>.Register(e => e.SyncHandlerName);
        public string SyncHandlerName { get => GetProperty(SyncHandlerNameProperty); set => SetProperty(SyncHandlerNameProperty, value); }

        /// <summary>
        /// Incremented on each failure. UpdateTaskError delays the task from the third failure
        /// onward and cancels it at the tenth.
        /// </summary>
        [Label("失败次数")]
        public static readonly Property<int> FailTimesProperty = P<DataSyncTask>.Register(e => e.FailTimes);
        public int FailTimes { get => GetProperty(FailTimesProperty); set => SetProperty(FailTimesProperty, value); }

        [Label("失败原因")]
        public static readonly Property<string> FailReasonProperty = P<DataSyncTask>.Register(e => e.FailReason);
        public string FailReason { get => GetProperty(FailReasonProperty); set => SetProperty(FailReasonProperty, value); }

        /// <summary>
        /// Null means the task can run now. GetToDoDataSyncTasks skips any task whose time has not
        /// yet passed.
        /// </summary>
        [Label("下次可运行时间")]
        public static readonly Property<DateTime?> NextExecTimeProperty = P<DataSyncTask>.Register(e => e.NextExecTime);
        public DateTime? NextExecTime { get => GetProperty(NextExecTimeProperty); set => SetProperty(NextExecTimeProperty, value); }

        [Label("任务状态")]
        public static readonly Property<TaskState> TaskStatusProperty = P<DataSyncTask>.Register(e => e.TaskStatus);
        public TaskState TaskStatus { get => GetProperty(TaskStatusProperty); set => SetProperty(TaskStatusProperty, value); }
    }

    public class DataSyncTaskConfig : EntityConfig<DataSyncTask>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DATA_SYNC_TASK")
                .MapAllProperties();

            // Column lengths are 2000 for Contexts and 1000 for FailReason. Code that writes a
            // failure reason truncates it to 1000 characters to match.
            Meta.Property(DataSyncTask.ContextsProperty).ColumnMeta.HasLength(2000);

            Meta.Property(DataSyncTask.FailReasonProperty).ColumnMeta.HasLength(1000);

            Meta.EnablePhantoms();
        }
    }
}
