/*
 * Lists the check cycle types from Day through Month, with labels for display and implicit values
 * starting at 0.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Checks.Plans
{
    /// <summary>
    /// 点检周期类型（与设备台账点检周期一致）
    /// </summary>
    public enum CheckCycleType
    {
        [Label("日")]
        Day,

        [Label("班")]
        DayShift,

        [Label("频次")]
        NightShift,

        [Label("周")]
        Week,

        [Label("月")]
        Month
    }
}
