namespace CYVIVO.DataSync.DataSyncTasks
{
	using CYVIVO.ObjectModel;

    /// <summary>
    /// Stored as its number, so existing values must not be renumbered.
    /// </summary>
    public enum TaskState
    {
        /// <summary>
        /// 待运行
        /// </summary>
        [Label("待运行")]
        Todo = 0,

        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Finished = 1,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Canceled = 2,
    }
}
