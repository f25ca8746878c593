using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 权限变更的操作类型
    /// </summary>
    public enum AuditType
    {
        /// <summary>
        /// 新增权限
        /// </summary>
        [Label("新增")] Add = 0,

        /// <summary>
        /// 删除权限
        /// </summary>
        [Label("删除")] Delete = 1,
    }
}
