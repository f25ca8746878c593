/*
 * Defines the role as a root entity: a code and a name that are required, unique and at most 80
 * characters, an optional description, admin, internal and inventory-organization-admin flags, and
 * two child lists, one of PermissionAllow and one of AppMenuPermission records. Condition queries
 * on Role use RoleCriteria, as the ConditionQueryType attribute declares. The two lists are read
 * through GetLazyList, while every scalar value goes through GetProperty and SetProperty.
 * RoleConfig maps Role to table SYS_ROLE, widens the description column and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 角色表示一组权限集合。
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(RoleCriteria))]
    [Label("角色")]
    [DisplayMember("Code")]
    public class Role : DataEntity, IInternalEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<Role>.Register(e => e.Code);
        /// <summary>
        /// 角色编码
        /// </summary>
        public string Code
        {
            // Code is required, unique among roles and at most 80 characters, per the attributes
            // on CodeProperty; roles are displayed by this value.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<Role>.Register(e => e.Name);
        /// <summary>
        /// 角色名称。
        /// </summary>
        public string Name
        {
            // Name carries the same required, unique and 80-character rules as Code, so two roles
            // may not share either value.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        [MaxLength(80)]
        public static readonly Property<string> DescriptionProperty = P<Role>.Register(e => e.Description);
        /// <summary>
        /// 角色描述。
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 允许权限
        /// </summary>
        [Label("允许权限")]
        public static readonly ListProperty<EntityList<PermissionAllow>> PermissionAllowListProperty = P<Role>.RegisterList(e => e.PermissionAllowList);
        /// <summary>
        /// 允许权限列表。
        /// </summary>
        public EntityList<PermissionAllow> PermissionAllowList
        {
            // Returns the PermissionAllow children through GetLazyList; each child refers back to
            // its role through RoleId, and the duplicate rule forbids two children with the same
            // module, scope, operation and platform.
            get { return GetLazyList(PermissionAllowListProperty); }
        }

        /// <summary>
        /// 允许App权限
        /// </summary>
        [Label("允许App权限")]
        public static readonly ListProperty<EntityList<AppMenuPermission>> AppMenuPermissionListProperty = P<Role>.RegisterList(e => e.AppMenuPermissionList);
        /// <summary>
        /// 允许App菜单允许权限列表。
        /// </summary>
        public EntityList<AppMenuPermission> AppMenuPermissionList
        {
            // AppMenuPermission entries are kept in a separate list from PermissionAllow and are
            // read the same way, through GetLazyList.
            get { return GetLazyList(AppMenuPermissionListProperty); }
        }

        /// <summary>
        /// 管理员
        /// </summary>
        [Label("管理员")]
        public static readonly Property<bool> IsAdminProperty = P<Role>.Register(e => e.IsAdmin);
        /// <summary>
        /// IsAdmin is a plain bool, so a role is either admin or not; PermissionAllow.IsOnlyAdmin,
        /// by contrast, is nullable.
        /// </summary>
        public bool IsAdmin
        {
            get { return GetProperty(IsAdminProperty); }
            set { SetProperty(IsAdminProperty, value); }
        }

        #region IInternalEntity 成员

        /// <summary>
        /// 是否内置角色
        /// </summary>
        [Label("是否内置角色")]
        public static readonly Property<bool> IsInternalProperty = P<Role>.Register(e => e.IsInternal);
        /// <summary>
        /// 是否内置对象。
        /// </summary>
        public bool IsInternal
        {
            // Implements IInternalEntity.IsInternal, stored as its own registered property like
            // every other flag on Role.
            get { return GetProperty(IsInternalProperty); }
            set { SetProperty(IsInternalProperty, value); }
        }

        #endregion IInternalEntity 成员

        /// <summary>
        /// 库存组织管理员
        /// </summary>
        [Label("库存组织管理员")]
        public static readonly Property<bool> IsOrgAdminProperty = P<Role>.Register(e => e.IsOrgAdmin);
        /// <summary>
        /// Separate from IsAdmin: a role can set either flag, both or neither, as nothing here ties
        /// them together.
        /// </summary>
        public bool IsOrgAdmin
        {
            get { return GetProperty(IsOrgAdminProperty); }
            set { SetProperty(IsOrgAdminProperty, value); }
        }
    }

    internal class RoleConfig : EntityConfig<Role>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_ROLE").MapAllProperties();
            // Sets the description column to 200 characters after MapAllProperties has mapped
            // every property of Role to SYS_ROLE.
            Meta.Property(Role.DescriptionProperty).ColumnMeta.HasLength(200);

            Meta.EnablePhantoms();
        }
    }
}
