/*
 * Plan repeat period: day, week, month, year, or Single for a one-off plan.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Plans
{
    /// 标准周期
    public enum MsaPlanPeriodType
    {
        [Label("日")]
        Day = 0,
        [Label("周")]
        Week = 1,
        [Label("月")]
        Month = 2,
        [Label("年")]
        Year = 3,
        [Label("单次")]
        Single = 4
    }
}
