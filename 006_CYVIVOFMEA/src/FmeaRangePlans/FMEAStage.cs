namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// Submit moves to the following stage through Next(); when no next stage exists, the element
    /// is marked Finish.
    /// </summary>
    public enum FMEAStage
    {
        /// <summary>
        /// 结构分析
        /// </summary>
        [LabelOfField("结构分析")]
        StructureAnalysis = 0,
        /// <summary>
        /// 功能分析
        /// </summary>
        [LabelOfField("功能分析")]
        FunctionAnalysis = 1,
        /// <summary>
        /// 失效分析
        /// </summary>
        [LabelOfField("失效分析")]
        EffectivenessAnalysis = 2,
        /// <summary>
        /// 风险分析
        /// </summary>
        [LabelOfField("风险分析")]
        RiskAnalysis = 3,
        /// <summary>
        /// 优化
        /// </summary>
        [LabelOfField("优化")]
        Optimize = 4,
    }
}
