using CYVIVO.ObjectModel;

namespace CYVIVO.Web.QMS.RolledChecks.Enums
{
    /// <summary>
    /// 某周检验类型
    /// </summary>
    public enum RolledCheckType
    {
        /// <summary>
        /// 常规
        /// </summary>
        [Label("常规")]
        Standard = 0,
        /// <summary>
        /// 重跑
        /// </summary>
        [Label("重跑")]
        ReRun = 1
    }
}
