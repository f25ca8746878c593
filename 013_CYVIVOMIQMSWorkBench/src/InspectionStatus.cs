/*
 * Inspection states, stored as 0 to 2, each with a display label.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    public enum InspectionStatus
    {
        [Label("待检")]
        WaitInspection=0,
        [Label("检验中")]
        Inspecting=1,
        [Label("已检")]
        Inspectioned = 2
    }
}
