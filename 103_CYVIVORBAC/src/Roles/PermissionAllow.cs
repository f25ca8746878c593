/*
 * Models one allowed operation for a role as a child record: a module key, scope key and operation
 * key, a platform and an optional admin-only flag, linked to its Role through a RoleId
 * association. RoleName and RoleCode are read-only view properties taken from the referenced
 * Role's Name and Code. PermissionAllowConfig maps the entity to table SYS_PERM_ALLOW and limits
 * the three key columns to 240 characters. PermissionAllowNotDuplicateRule rejects a record whose
 * module, scope, operation, platform and role all match another one.
 */
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 角色允许权限。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("角色-允许操作")]
    [DisplayMember("Role")]
    public class PermissionAllow : DataEntity
    {
        /// <summary>
        /// 允许的模块键。
        /// </summary>
        [Label("模块名称")]
        public static readonly Property<string> ModuleKeyProperty = P<PermissionAllow>.Register(e => e.ModuleKey);
        /// <summary>
        /// 允许模块键。
        /// </summary>
        public string ModuleKey
        {
            get { return GetProperty(ModuleKeyProperty); }
            set { SetProperty(ModuleKeyProperty, value); }
        }

        /// <summary>
        /// 作用域键。
        /// </summary>
        [Label("块名称")]
        public static readonly Property<string> ScopeKeyProperty = P<PermissionAllow>.Register(e => e.ScopeKey);
        /// <summary>
        /// 允许的作用域键。
        /// </summary>
        public string ScopeKey
        {
            get { return GetProperty(ScopeKeyProperty); }
            set { SetProperty(ScopeKeyProperty, value); }
        }

        /// <summary>
        /// 操作键。
        /// </summary>
        [Label("操作")]
        public static readonly Property<string> OperationKeyProperty = P<PermissionAllow>.Register(e => e.OperationKey);
        /// <summary>
        /// 允许的操作键。
        /// </summary>
        public string OperationKey
        {
            get { return GetProperty(OperationKeyProperty); }
            set { SetProperty(OperationKeyProperty, value); }
        }

        /// <summary>
        /// 角色Id。
        /// </summary>
        [Label("角色Id")]
        public static readonly IRefIdProperty RoleIdProperty = P<PermissionAllow>.RegisterRefId(e => e.RoleId, ReferenceType.Association);
        /// <summary>
        /// The getter casts the reference id read through RoleIdProperty to double; RoleProperty is
        /// registered on top of RoleIdProperty, so RoleId and Role describe the same link.
        /// </summary>
        public double RoleId
        {
            get { return (double)GetRefId(RoleIdProperty); }
            set { this.SetRefId(RoleIdProperty, value); }
        }

        /// <summary>
        /// 角色
        /// </summary>
        [Label("角色")]
        public static readonly RefEntityProperty<Role> RoleProperty = P<PermissionAllow>.RegisterRef(e => e.Role, RoleIdProperty);
        public Role Role
        {
            get { return GetRefEntity(RoleProperty); }
            set { SetRefEntity(RoleProperty, value); }
        }

        /// <summary>
        /// 角色名称： Role.Name
        /// </summary>
        [Label("角色名称")]
        public static readonly Property<string> RoleNameProperty = P<PermissionAllow>.RegisterView<string>(e => e.RoleName, p => p.Role.Name);
        /// <summary>
        /// There is no setter: the value comes from Role.Name through the view registration, so it
        /// follows whichever role RoleId points at.
        /// </summary>
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
        }

        /// <summary>
        /// The hash is built from the three keys joined as ModuleKey_ScopeKey*OperationKey, e.g.
        /// "M", "S", "O" give the string "M_S*O". Platform and role are left out, so the same keys
        /// on different roles or platforms hash alike. A null key joins as an empty string. The
        /// hash depends on settable keys, so a key must not change while the instance sits in a
        /// hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.ModuleKey + "_" + this.ScopeKey + "*" + this.OperationKey).GetHashCode();
        }

        /// <summary>
        /// Platform is one of the five values the duplicate rule compares, so the same three keys
        /// may be allowed once per platform for a role.
        /// </summary>
        [Label("平台")]
        public static readonly Property<Platform> PlatformProperty = P<PermissionAllow>.Register(e => e.Platform);
        public Platform Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }

        /// <summary>
        /// 角色编码。
        /// </summary>
        [Label("角色编码")]
        public static readonly Property<string> RoleCodeProperty = P<PermissionAllow>.RegisterView<string>(e => e.RoleCode, e => e.Role.Code);
        /// <summary>
        /// Read-only, like RoleName; the value is Role.Code reached through the Role reference.
        /// </summary>
        public string RoleCode
        {
            get { return GetProperty(RoleCodeProperty); }
        }

        /// <summary>
        /// 是否管理员专有
        /// </summary>
        [Label("是否管理员专有")]
        public static readonly Property<bool?> IsOnlyAdminProperty = P<PermissionAllow>.Register(e => e.IsOnlyAdmin);
        /// <summary>
        /// Nullable, so the flag has three states: true, false and not set.
        /// </summary>
        public bool? IsOnlyAdmin
        {
            get { return GetProperty(IsOnlyAdminProperty); }
            set { SetProperty(IsOnlyAdminProperty, value); }
        }
    }

    internal class PermissionAllowConfig : EntityConfig<PermissionAllow>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to a column; the three key columns
            // are then limited to 240 characters, and other columns keep what that mapping gives
            // them.
            Meta.MapTable("SYS_PERM_ALLOW").MapAllProperties();
            Meta.Property(PermissionAllow.ModuleKeyProperty).ColumnMeta.HasLength(240);
            Meta.Property(PermissionAllow.ScopeKeyProperty).ColumnMeta.HasLength(240);
            Meta.Property(PermissionAllow.OperationKeyProperty).ColumnMeta.HasLength(240);
        }
    }

    [DisplayName("角色允许权限不允许重复")]
    [Description("角色允许权限不允许重复")]
    public class PermissionAllowNotDuplicateRule : NotDuplicateRule<PermissionAllow>
    {
        /// <summary>
        /// The rule compares these five properties together: two PermissionAllow records count as
        /// duplicates only when module, scope, operation, platform and role id all match.
        /// </summary>
        public PermissionAllowNotDuplicateRule()
        {
            this.Properties.Add(PermissionAllow.ModuleKeyProperty);
            this.Properties.Add(PermissionAllow.ScopeKeyProperty);
            this.Properties.Add(PermissionAllow.OperationKeyProperty);
            this.Properties.Add(PermissionAllow.PlatformProperty);
            this.Properties.Add(PermissionAllow.RoleIdProperty);
        }
    }
}
