/*
 * Inspection status numbered 0 to 4; here value 2 is WaitReInspect rather than Inspectioned, and
 * Scrap is 4.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.PMaterialInspections.Enums
{
    /// <summary>
    /// 检验单状态
    /// </summary>
    [Label("检验状态")]
    public enum InspectionStatus
    {
        [Label("待检")]
        WaitInspection = 0,
        [Label("检验中")]
        Inspecting = 1,
        [Label("待复测")]
        WaitReInspect = 2,
        [Label("已检")]
        Inspectioned = 3,
        [Label("作废")]
        Scrap = 4
    }
}
