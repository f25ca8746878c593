using CYVIVO.ObjectModel;

namespace CYVIVO.Web.QMS.RolledChecks.Enums
{
    /// <summary>
    /// Same stages as InspectionStatusEnum but numbered 10, 20, 30, so stored values are not
    /// interchangeable.
    /// </summary>
    public enum RolledCheckInsStatus
    {
        /// <summary>
        /// 待检
        /// </summary>
        [Label("待检")]
        WaitInspection=10,

        /// <summary>
        /// 检验中
        /// </summary>
        [Label("检验中")]
        Inspecting = 20,

        /// <summary>
        /// 已检
        /// </summary>
        [Label("已检")]
        Inspectioned = 30
    }
}
