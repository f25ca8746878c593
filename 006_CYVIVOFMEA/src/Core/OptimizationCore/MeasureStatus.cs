namespace CYVIVO.FMEA.Core.OptimizationCore
{
    /// <summary>
    /// 措施状态
    /// </summary>
    public enum MeasureStatus
    {
        /// <summary>
        /// 尚未执行
        /// </summary>
        [LabelOfField("尚未执行")]
        Todo = 0,

        /// <summary>
        /// 尚未决策
        /// </summary>
        [LabelOfField("尚未决策")]
        NotDecided = 1,

        /// <summary>
        /// 尚未确定
        /// </summary>
        [LabelOfField("尚未确定")]
        NotConfirmed = 2,

        /// <summary>
        /// 不执行
        /// </summary>
        [LabelOfField("不执行")]
        Cancel = 3,

        /// <summary>
        /// 已完成
        /// </summary>
        [LabelOfField("已完成")]
        Finish = 4,

    }
}
