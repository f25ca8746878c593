namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// 阶段状态
    /// </summary>
    public enum FmeaStageStatus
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
        Finish = 2
    }
}
