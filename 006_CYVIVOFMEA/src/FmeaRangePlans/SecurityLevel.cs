namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// 安全等级
    /// </summary>
    public enum SecurityLevel
    {
        /// <summary>
        /// 低
        /// </summary>
        [LabelOfField("低")]
        Low = 0,
        /// <summary>
        /// 中
        /// </summary>
        [LabelOfField("中")]
        Middle = 1,
        /// <summary>
        /// 高
        /// </summary>
        [LabelOfField("高")]
        High = 2
    }
}
