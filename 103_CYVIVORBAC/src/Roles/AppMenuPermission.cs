/*
 * Defines the permission rows that let a role perform one operation, identified by module, scope
 * and operation keys, and maps them to a table. Each row is a child entity tied to its Role
 * through a tight reference on RoleId. RoleName is a read-only view property that reads through to
 * Role.Name. The DTO is a recursive tree in which each node carries a code, its ops and its child
 * nodes for the front end.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// Child entity shown by its Role; rows exist under a Role through the tight RoleId reference
    /// below.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("App-允许操作")]
    [DisplayMember("Role")]
    public class AppMenuPermission : DataEntity
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        [Label("模块名称")]
        public static readonly Domain.Property<string> ModuleKeyProperty = P<AppMenuPermission>.Register(e => e.ModuleKey);

        /// <summary>
        /// ModuleKey is one of the three keys combined in GetHashCode.
        /// </summary>
        public string ModuleKey { get { return GetProperty(ModuleKeyProperty); } set { SetProperty(ModuleKeyProperty, value); } }

        /// <summary>
        /// 块名称
        /// </summary>
        [Label("块名称")]
        public static readonly Domain.Property<string> ScopeKeyProperty = P<AppMenuPermission>.Register(e => e.ScopeKey);

        public string ScopeKey { get { return GetProperty(ScopeKeyProperty); } set { SetProperty(ScopeKeyProperty, value); } }

        /// <summary>
        /// 操作
        /// </summary>
        [Label("操作")]
        public static readonly Domain.Property<string> OperationKeyProperty = P<AppMenuPermission>.Register(e => e.OperationKey);

        /// <summary>
        /// 操作
        /// </summary>
        public string OperationKey { get { return GetProperty(OperationKeyProperty); } set { SetProperty(OperationKeyProperty, value); } }

        /// <summary>
        /// 角色Id
        /// </summary>
        [Label("角色Id")]
        public static readonly IRefIdProperty RoleIdProperty = P<AppMenuPermission>.RegisterRefId(e => e.RoleId, ReferenceType.Tight);

        /// <summary>
        /// 角色
        /// </summary>
        [Label("角色")]
        public static readonly RefEntityProperty<Role> RoleProperty = P<AppMenuPermission>.RegisterRef(e => e.Role, RoleIdProperty);

        /// <summary>
        /// 角色Id
        /// </summary>
        public double RoleId { get { return GetRefId(RoleIdProperty); } set { SetRefId(RoleIdProperty, value); } }

        /// <summary>
        /// Goes through the reference registered with RoleIdProperty, so Role and RoleId describe
        /// the same link.
        /// </summary>
        public Role Role { get { return GetRefEntity(RoleProperty); } set { SetRefEntity(RoleProperty, value); } }

        /// <summary>
        /// 角色名称
        /// </summary>
        [Label("角色名称")]
        public static readonly Domain.Property<string> RoleNameProperty
                        = P<AppMenuPermission>.RegisterView(e => e.RoleName, p => p.Role.Name);

        /// <summary>
        /// No setter, because the value comes from Role.Name through the view registration.
        /// </summary>
        public string RoleName { get { return GetProperty(RoleNameProperty); } }

        /// <summary>
        /// Hashes the string Module_Scope*Operation; for example keys "m", "s" and "op" hash
        /// "m_s*op". Role is not included, so the same keys under two roles hash alike. A null key
        /// joins as an empty string, so null and "" hash the same.
        /// </summary>
        public override int GetHashCode()
        {
           return (this.ModuleKey+"_"+this.ScopeKey+ "*" + OperationKey).GetHashCode();
        }
    }

    internal class AppMenuPermissionConfig : EntityConfig<AppMenuPermission>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to APP_PERM_ALLOW, then sets column lengths for the
            // three key columns.
            Meta.MapTable("APP_PERM_ALLOW").MapAllProperties();

            Meta.Property(AppMenuPermission.ModuleKeyProperty).ColumnMeta.HasLength(240);

            Meta.Property(AppMenuPermission.ScopeKeyProperty).ColumnMeta.HasLength(240);

            // OperationKey allows 500 characters, against 240 for the module and scope keys.
            Meta.Property(AppMenuPermission.OperationKeyProperty).ColumnMeta.HasLength(500);
        }
    }

    
    /// <summary>
    /// 传入给前端RbacMenuPermissionDto
    /// </summary>
    public class AppMenuPermissionDto
    {
        public string code
        {
            get;set;
        }

        /// <summary>
        /// Starts as an empty list, so callers can add ops without creating the list first.
        /// </summary>
        public List<string> ops { get; set; } = new List<string>();

        /// <summary>
        /// Holds nested nodes of the same type, which makes the DTO a tree of any depth.
        /// </summary>
        public List<AppMenuPermissionDto> childs { get; set; } = new List<AppMenuPermissionDto>();

    }
    
}
