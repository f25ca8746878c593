namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// Save sets Doing; Submit sets Finish only when no next stage exists, and Doing otherwise.
    /// </summary>
    public enum FmeaElementStatus
    {
        /// <summary>
        /// 待启动
        /// </summary>
        [LabelOfField("待启动")]
        ToDo = 0,
        /// <summary>
        /// 进行中
        /// </summary>
        [LabelOfField("进行中")]
        Doing = 1,
        /// <summary>
        /// 已结束
        /// </summary>
        [LabelOfField("已结束")]
        Finish = 2,
        /// <summary>
        /// 已取消
        /// </summary>
        [LabelOfField("已取消")]
        Cancel = 3,
        // 范围计划阶段（未启动）
        RangePlan = ToDo,

    }
}
