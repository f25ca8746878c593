using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 下达状态
    /// </summary>
    public enum ReleaseStatus
    {
        /// <summary>
        /// 未下达
        /// </summary>
        [Label("未下达")]
        UnRelease = 0,

        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        Release = 10,
        No = UnRelease,
        None = UnRelease,
    }
}
