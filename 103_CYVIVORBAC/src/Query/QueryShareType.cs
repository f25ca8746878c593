using CYVIVO.ObjectModel;

namespace CYVIVO.RBAC.Query
{
    /// <summary>
    /// 自定义查询的可见性
    /// </summary>
    public enum QueryShareType
    {
        /// <summary>
        /// 仅自己可见
        /// </summary>
        [Label("仅自己")] Only = 0,

        /// <summary>
        /// 所有人可见
        /// </summary>
        [Label("所有人")] All = 1,

        /// <summary>
        /// 仅自己可见（同 Only）
        /// </summary>
        [Label("仅自己")] Self = Only,

        /// <summary>
        /// 仅个人可见（同 Only）
        /// </summary>
        [Label("仅自己")] OnlyPersonal = Only,
    }
}
