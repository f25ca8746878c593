/*
 * Inspection status for this module; unlike the common InspectionStatus, value 2 is WaitCheck and
 * Inspectioned is 3.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.CurvedCheckAgains
{
    /// <summary>
    /// 检验单状态
    /// </summary>
    [Label("检验单状态")]
    public enum InspectionStatusEnum
    {
        [Label("待检")]
        WaitInspection = 0,
        [Label("检验中")]
        Inspecting = 1,
        [Label("待审核")]
        WaitCheck = 2,
        [Label("已检")]
        Inspectioned = 3
    }
}
