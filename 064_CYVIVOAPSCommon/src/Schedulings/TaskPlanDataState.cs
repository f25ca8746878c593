/*
 * Initial 0, Valid 20 and Invalid 30, each labelled; 10 is not assigned.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    public enum TaskPlanDataState
    {
        [Label("初始")]
        Initial = 0,

        [Label("有效")]
        Valid = 20,

        [Label("无效")]
        Invalid = 30
    }
}
