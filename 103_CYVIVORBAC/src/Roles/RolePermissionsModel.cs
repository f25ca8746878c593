/*
 * A flat, serializable export row for user role permissions. It holds the user and role codes and
 * names, a menu label and platform, module, view and command keys with their labels, and an
 * optional update date, all as plain settable properties.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 用户角色权限导出实体
    /// </summary>
    [Serializable]
    [Label("用户角色权限导出实体")]
    public class RolePermissionsModel
    {
        public string UserCode { get; set; }
        public string UserName { get;  set; }
        public string RoleCode { get;  set; }
        public string RoleName { get;  set; }
        public string RoleDesc { get;  set; }

        public string MenuLabel { get;  set; }
        public string Platform { get;  set; }

        public string ModuleKey { get;  set; }
        public string ModuleLabel { get; set; }
        public string ViewKey { get; set; }
        public string ViewLabel { get; set; }
        public string CmdKey { get;  set; }
        public string CmdLabel { get; set; }

        /// <summary>
        /// Nullable, so a row can carry no update date.
        /// </summary>
        public DateTime? UpdateDate { get; set; }
    }
}
