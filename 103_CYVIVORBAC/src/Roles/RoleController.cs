/*
 * Answers role and permission questions for a user by combining roles granted directly with roles
 * granted through user groups. Most methods start from GetRoleIdsByUserId, then filter roles or
 * permission rows by that id list. When the list is empty they return an empty or false result
 * without a second query. Admin status comes from the IsAdmin flag of any held role, and admins
 * bypass the app permission checks. The remaining methods are filtered or paged lookups of roles
 * and their user and group links.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Rbac.Users;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 角色服务
    /// </summary>
    public class RoleController : DomainController
    {
        /// <summary>
        /// 管理员角色编码
        /// </summary>
        public const string AdminRoleCode = "admin";

        /// <summary>
        /// 新建管理员角色（未保存）
        /// </summary>
        public static Role CreateAdminRole()
        {
            // The role is only built in memory, so the caller must save it. IsAdmin is set so that
            // holding this role makes IsAdmin(userId) return true.
            return new Role
            {
                Code = AdminRoleCode,
                Name = "管理员",
                Description = "管理员",
                IsAdmin = true
            };
        }

        /// <summary>
        /// 取当前库存组织的管理员角色，没有时新建一个（未保存）
        /// </summary>
        public virtual Role CreateOrGetAdminRole()
        {
            // Looks the role up by its fixed code, not by the IsAdmin flag. A role flagged as
            // admin under another code is not found here, and a new unsaved role is built instead.
            var role = this.Query<Role>().Where(p => p.Code == AdminRoleCode).FirstOrDefault();
            return role ?? CreateAdminRole();
        }

        /// <summary>
        /// 按条件查询角色
        /// </summary>
        public virtual EntityList GetRoles(RoleCriteria criteria)
        {
            var query = this.Query<Role>();
            // Each filter applies only when its criterion is given. A blank code or name, or a
            // null IsAdmin, leaves that column unfiltered. Code and name match as substrings.
            query.WhereIf(!string.IsNullOrWhiteSpace(criteria.Code), p => p.Code.Contains(criteria.Code));
            query.WhereIf(!string.IsNullOrWhiteSpace(criteria.Name), p => p.Name.Contains(criteria.Name));
            query.WhereIf(criteria.IsAdmin != null, p => p.IsAdmin == criteria.IsAdmin.Value);
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList<Role>(criteria.PagingInfo, null);
        }

        /// <summary>
        /// 按编码取角色
        /// </summary>
        public virtual EntityList<Role> GetRoleList(string[] codes)
        {
            if (codes == null || codes.Length == 0) return new EntityList<Role>();
            return this.Query<Role>().Where(p => codes.Contains(p.Code)).ToList();
        }

        /// <summary>
        /// 用户的角色Id（直接授权及用户组授权）
        /// </summary>
        public virtual List<double> GetRoleIdsByUserId(double userId)
        {
            // Role ids come from two sources: the user's direct role rows, and the role rows of
            // every group the user belongs to. The group step is skipped when the user has no
            // groups. Example: direct roles 1 and 2 plus group roles 2 and 3 give 1, 2, 3 after
            // the final Distinct.
            var roleIds = this.Query<UserInRole>().Where(p => p.UserId == userId).ToList()
                .Select(p => p.RoleId).ToList();
            var groupIds = this.Query<UserInUserGroup>().Where(p => p.UserId == userId).ToList()
                .Select(p => p.UserGroupId).Distinct().ToList();
            if (groupIds.Count > 0)
            {
                roleIds.AddRange(this.Query<UserGroupInRole>().Where(p => groupIds.Contains(p.UserGroupId)).ToList()
                    .Select(p => p.RoleId));
            }
            return roleIds.Distinct().ToList();
        }

        /// <summary>
        /// 用户是否拥有管理员角色
        /// </summary>
        public virtual bool IsAdmin(double userId)
        {
            var roleIds = GetRoleIdsByUserId(userId);
            if (roleIds.Count == 0) return false;
            // True when any of the user's roles carries the IsAdmin flag, whatever its code.
            return this.Query<Role>().Where(p => roleIds.Contains(p.Id) && p.IsAdmin).Count() > 0;
        }

        /// <summary>
        /// 用户的允许权限
        /// </summary>
        public virtual EntityList<PermissionAllow> GetPermissionAllowByUserId(double userId)
        {
            var roleIds = GetRoleIdsByUserId(userId);
            if (roleIds.Count == 0) return new EntityList<PermissionAllow>();
            return this.Query<PermissionAllow>().Where(p => roleIds.Contains(p.RoleId)).ToList();
        }

        /// <summary>
        /// 用户的App允许权限
        /// </summary>
        public virtual EntityList<AppMenuPermission> GetAppMenuPermissionByUserId(double userId)
        {
            var roleIds = GetRoleIdsByUserId(userId);
            if (roleIds.Count == 0) return new EntityList<AppMenuPermission>();
            return this.Query<AppMenuPermission>().Where(p => roleIds.Contains(p.RoleId)).ToList();
        }

        /// <summary>
        /// 签名用户是否有App权限，moduleKey 格式：app名称.模块.菜单
        /// </summary>
        public virtual bool GetAppPermissionAllowBySign(double userId, string moduleKey)
        {
            // Admins pass before the key is checked, so even a blank key returns true for them.
            if (IsAdmin(userId)) return true;
            if (string.IsNullOrWhiteSpace(moduleKey)) return false;
            // A permission row matches the key in four forms built from its own keys. Example:
            // with ScopeKey "mes", ModuleKey "qc" and OperationKey "view", the keys "qc",
            // "mes.qc", "qc.view" and "mes.qc.view" are all accepted.
            return GetAppMenuPermissionByUserId(userId).Any(p =>
                p.ModuleKey == moduleKey ||
                p.ScopeKey + "." + p.ModuleKey == moduleKey ||
                p.ModuleKey + "." + p.OperationKey == moduleKey ||
                p.ScopeKey + "." + p.ModuleKey + "." + p.OperationKey == moduleKey);
        }

        /// <summary>
        /// 用户在某App分类下有权限的App编码
        /// </summary>
        public virtual List<string> GetAuthorizedApps(double userId, double categoryId)
        {
            // Collects the distinct, non-empty app codes in the category; admins get all of them.
            var appCodes = this.Query<AppMenu>().Where(p => p.AppCategoryId == categoryId).ToList()
                .Select(p => p.Code).Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            if (IsAdmin(userId)) return appCodes;
            // Other users keep only the apps whose code equals the ScopeKey of one of their app
            // menu permissions.
            var allowed = new HashSet<string>(GetAppMenuPermissionByUserId(userId).Select(p => p.ScopeKey));
            return appCodes.Where(c => allowed.Contains(c)).ToList();
        }

        /// <summary>
        /// 用户的角色（直接授权及用户组授权）
        /// </summary>
        public virtual EntityList<Role> GetRoleListByUserId(double userId)
        {
            var roleIds = GetRoleIdsByUserId(userId);
            if (roleIds.Count == 0) return new EntityList<Role>();
            return this.Query<Role>().Where(p => roleIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 角色中是否有允许签名的命令的：平台为 <paramref name="platform"/>，操作为命令名，范围为实体类型或父实体类型
        /// </summary>
        public virtual bool GetPermissionAllowRoleBySign(List<double> roleIds, string parentType, string entityType, string commandName, CYVIVO.Common.Platform.Platform platform)
        {
            // Returns false without querying for a null or empty role list or an empty command
            // name. A permission row matches when its operation key equals the command name, its
            // platform matches, and its scope is either the entity type or the parent type.
            if (roleIds == null || roleIds.Count == 0 || string.IsNullOrEmpty(commandName)) return false;
            return this.Query<PermissionAllow>()
                .Where(p => roleIds.Contains(p.RoleId) && p.OperationKey == commandName && p.Platform == platform && (p.ScopeKey == entityType || p.ScopeKey == parentType))
                .Count() > 0;
        }

        /// <summary>
        /// 允许一个操作（模块、范围、操作）的角色的允许权限（带角色的编码、名称）
        /// </summary>
        public virtual EntityList<PermissionAllow> GetPermissionAllowRoleBy(string moduleKey, string scopeKey, string operationKey)
        {
            // All three keys must match exactly. View properties are eager loaded so that each row
            // carries its role's details.
            return this.Query<PermissionAllow>()
                .Where(p => p.ModuleKey == moduleKey && p.ScopeKey == scopeKey && p.OperationKey == operationKey)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 角色的用户（分页）
        /// </summary>
        public virtual EntityList<UserInRole> GetRoleUserByRoleId(double roleId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            // The paged link lookups apply the sort info and then the paging to the query. They
            // eager load view properties so each link row comes with its related display values.
            return this.Query<UserInRole>()
                .Where(p => p.RoleId == roleId)
                .OrderBy(sortInfo)
                .ToList<UserInRole>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 用户直接授权的角色（分页）
        /// </summary>
        public virtual EntityList<UserInRole> GetRoleUserByUserId(double userId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return this.Query<UserInRole>()
                .Where(p => p.UserId == userId)
                .OrderBy(sortInfo)
                .ToList<UserInRole>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 角色的用户组（分页）
        /// </summary>
        public virtual EntityList<UserGroupInRole> GetUserGroupListByRoleId(double roleId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return this.Query<UserGroupInRole>()
                .Where(p => p.RoleId == roleId)
                .OrderBy(sortInfo)
                .ToList<UserGroupInRole>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
