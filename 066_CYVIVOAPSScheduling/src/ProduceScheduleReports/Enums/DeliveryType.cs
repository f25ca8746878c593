namespace CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 排产交期
    /// </summary>
    public enum DeliveryType
    {
        /// <summary>
        /// 计划交期
        /// </summary>
        [Label("计划时间")]
        PlanDate=0,
        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        RequireDelivery=1,
        /// <summary>
        /// 工厂交期
        /// </summary>
        [Label("工厂交期")]
        PromiseDelivery=2
    }
}
