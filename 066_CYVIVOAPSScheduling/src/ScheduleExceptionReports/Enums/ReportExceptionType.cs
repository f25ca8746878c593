namespace CYVIVO.APS.Scheduling.ScheduleExceptionReports.Enums
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// Exception categories for schedule reports. The explicit values 0–7 may be stored, so new
    /// entries should take new numbers.
    /// </summary>
    public enum ReportExceptionType
    {
        /// <summary>
        /// 交期提前
        /// </summary>
        [Label("交期提前")]
        DeliveryAhead = 0,
        /// <summary>
        /// 交期延误
        /// </summary>
        [Label("交期延误")]
        DeliveryDelay = 1,
        /// <summary>
        /// 物料不齐套
        /// </summary>
        [Label("物料不齐套")]
        ItemNotKitting = 2,
        /// <summary>
        /// 关键事件未完成
        /// </summary>
        [Label("关键事件未完成")]
        CriticalEventNotDone = 3,
        /// <summary>
        /// 进度提前
        /// </summary>
        [Label("进度提前")]
        ProgressAhead = 4,
        /// <summary>
        /// 进度延误
        /// </summary>
        [Label("进度延误")]
        ProgressDelay = 5,
        /// <summary>
        /// 副资源冲突
        /// </summary>
        [Label("副资源冲突")]
        SubResourceConflict = 6,
        /// <summary>
        /// 生产关系异常
        /// </summary>
        [Label("生产关系异常")]
        ProductRelationException = 7
    }
}
