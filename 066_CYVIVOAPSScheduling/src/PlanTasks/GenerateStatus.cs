namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 生成状态
    /// </summary>
    public enum GenerateStatus
    {
        /// <summary>
        /// 新增
        /// </summary>
        [Label("新增")]
        NEW = 0,

        /// <summary>
        /// 生成成功
        /// </summary>
        [Label("生成成功")]
        SUCCESS = 1,

        /// <summary>
        /// 生成失败
        /// </summary>
        [Label("生成失败")]
        ERROR = 2,
        Fail = ERROR,
        Failed = ERROR,
        NotGenerated = NEW,
        Success = SUCCESS,
        Sucessed = SUCCESS,
        Wait = NEW,
        未生成 = NEW,
    }
}
