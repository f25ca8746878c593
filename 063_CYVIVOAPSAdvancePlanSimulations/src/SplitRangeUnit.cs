/*
 * Two labelled units; Day is 0, and Hour is explicitly set to 10.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public enum SplitRangeUnit
    {
        [Label("天")]
        Day,
        [Label("小时")]
        Hour = 10
    }
}
