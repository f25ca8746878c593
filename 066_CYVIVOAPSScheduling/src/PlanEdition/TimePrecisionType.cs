/*
 * Lists the time precisions available for display, from seconds up to days, each with a label.
 */
namespace CYVIVO.APS.Scheduling.PlanEdition
{
    using ObjectModel;

    /// <summary>
    /// 显示的时间精度
    /// </summary>
    public enum TimePrecisionType
    {
        [Label("秒")]
        Second = 0,

        [Label("分")]
        Minute = 1,

        [Label("时")]
        Hour = 2,

        [Label("天")]
        Day = 3
    }
}
