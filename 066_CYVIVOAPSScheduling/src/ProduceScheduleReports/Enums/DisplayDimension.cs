namespace CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 展示维度
    /// </summary>
    public enum DisplayDimension
    {
        /// <summary>
        /// 计划维度显示
        /// </summary>
        [Label("按计划显示")]
        InPlanWay = 0,

        /// <summary>
        /// 计划+制程工艺单维度显示
        /// </summary>
        [Label("按计划+制程单显示")]
        InPlanAndProcOrderWay = 1
    }
}
