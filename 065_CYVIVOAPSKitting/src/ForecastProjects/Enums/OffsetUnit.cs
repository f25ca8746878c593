namespace CYVIVO.APS.Kitting.ForecastProjects.Enums
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 偏移单位
    /// </summary>
    public enum OffsetUnit
    {
        /// <summary>
        /// 月
        /// </summary>
        [Label("月")]
        Month = 0,

        /// <summary>
        /// 周
        /// </summary>
        [Label("周")]
        Week = 1,

        /// <summary>
        /// 天
        /// </summary>
        [Label("天")]
        Day = 2,
    }
}
