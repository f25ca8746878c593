namespace CYVIVO.APS.Scheduling.PlanEdition
{
    using ObjectModel;

    /// <summary>
    /// 变动的类型
    /// </summary>
    public enum ChangeItemType
    {
        /// <summary>
        /// All (0) means no filter. The other values each name one kind of plan change.
        /// </summary>
        [Label("全部")]
        All = 0,
        /// <summary>
        /// 资源有变动
        /// </summary>
        [Label("产线有变动")]
        ResourceCode = 1,
        /// <summary>
        /// 数量有变动
        /// </summary>
        [Label("数量有变动")]
        PlanAmount = 2,
        /// <summary>
        /// 状态有变动
        /// </summary>
        [Label("状态有变动")]
        Status = 3,
        /// <summary>
        /// 效率有变动
        /// </summary>
        [Label("效率有变动")]
        Eff = 4,
        /// <summary>
        /// 开始时间有变动
        /// </summary>
        [Label("生产时间有变动")]
        StartTime = 5,
         /// <summary>
        /// 交期有变动
        /// </summary>
        [Label("交期有变动")]
        RequireDelivery = 6
    }
}
