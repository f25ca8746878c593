/*
 * Cycle length for a project: per shift (0), per day (1) or per month (2).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Projects
{
    public enum CycleType
    {
        [Label("班")]
        Class = 0,

        [Label("日")]
        Day = 1,

        [Label("月")]
        Month = 2
    }
}
