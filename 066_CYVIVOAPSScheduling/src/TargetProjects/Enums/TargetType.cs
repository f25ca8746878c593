using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// Values step by ten, matching the per-goal level enums; ContinueProduce has no level enum of
    /// its own here. Each member's Label carries the display text, so renaming a member leaves the
    /// shown label unchanged.
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// 交期完成
        /// </summary>
        [Label("交期完成")]
        DeliveryFinish = 00,

        /// <summary>
        /// 生产效率
        /// </summary>
        [Label("生产效率")]
        ProduceEfficiency = 10,

        /// <summary>
        /// 半成品库存成本
        /// </summary>
        [Label("半成品库存成本")]
        SemiStoreCost = 20,

        /// <summary>
        /// 连续生产
        /// </summary>
        [Label("连续生产")]
        ContinueProduce = 30,

        /// <summary>
        /// 设备稼动率
        /// </summary>
        [Label("设备稼动率")]
        DeviceActivation = 40,

        /// <summary>
        /// 完工时间
        /// </summary>
        [Label("完工时间")]
        FinishTime = 50,

        /// <summary>
        /// 生产切换时间
        /// </summary>
        [Label("生产切换时间")]
        ProductSwitchCost = 60,
    }
}
