namespace CYVIVO.APS.Scheduling.OrderFollowUpReports.Enums
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 排产交期
    /// </summary>
    public enum DeliveryType
    {
        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        RequireDelivery=0,
        /// <summary>
        /// 工厂交期
        /// </summary>
        [Label("工厂交期")]
        PromiseDelivery=1
    }
}
