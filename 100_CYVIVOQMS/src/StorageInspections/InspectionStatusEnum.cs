/*
 * Storage inspection progress states, stored as 0, 1 and 2, unlike the 10, 20 and 30 used for
 * rolled-check statuses.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.StorageInspections
{
    public enum InspectionStatusEnum
    {
        [Label("待检")]
        WaitInspection = 0,

        [Label("检验中")]
        Inspecting = 1,

        [Label("已检")]
        Inspectioned = 2
    }
}
