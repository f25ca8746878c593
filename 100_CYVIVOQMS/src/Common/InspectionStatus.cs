using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验单状态
    /// </summary>
    [Label("检验单状态")]
    public enum InspectionStatus
    {
        /// <summary>
        /// Stored values 0 to 3; ShowInspectionStatus repeats them.
        /// </summary>
        [Label("待检")]
        WaitInspection = 0,
        [Label("检验中")]
        Inspecting = 1,
        [Label("已检")]
        Inspectioned = 2,
        [Label("作废")]
        Cancel = 3
    }
}
