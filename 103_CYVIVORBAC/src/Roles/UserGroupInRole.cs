/*
 * Links one user group to one role as a root data entity. Each side is a numeric id property with
 * a reference property registered on top of it, so the same link is reached through the id or the
 * entity. Four read-only view properties copy the role's name and description and the group's name
 * and description through those references. The group is shown as the display member.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 用户组与角色关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("角色与用户组关系")]
    [DisplayMember(nameof(UserGroup))]
    public class UserGroupInRole:DataEntity
    {
        /// <summary>
        /// 用户组
        /// </summary>
        [Label("用户组编码")]
        public static readonly IRefIdProperty UserGroupIdProperty = P<UserGroupInRole>.RegisterRefId(t => t.UserGroupId);
        /// <summary>
        /// 用户组
        /// </summary>
        public static readonly RefEntityProperty<UserGroup> UserGroupProperty = P<UserGroupInRole>.RegisterRef<UserGroup>(e => e.UserGroup, UserGroupIdProperty);
        /// <summary>
        /// 用户组
        /// </summary>
        public double UserGroupId
        {
            // The stored reference id is cast to double, the id type used by both sides of this
            // link.
            get { return (double)GetRefId(UserGroupIdProperty); }
            set { SetRefId(UserGroupIdProperty, value); }
        }

        /// <summary>
        /// 用户组
        /// </summary>
        public UserGroup UserGroup
        {
            // Resolves the group entity through the reference registered on UserGroupIdProperty.
            get { return this.GetRefEntity(UserGroupProperty); }
            set { this.SetRefEntity(UserGroupProperty, value); }
        }
        /// <summary>
        /// 角色
        /// </summary>
        [Label("角色编码")]
        public static readonly IRefIdProperty RoleIdProperty = P<UserGroupInRole>.RegisterRefId(t => t.RoleId);
        /// <summary>
        /// 角色
        /// </summary>
        public static readonly RefEntityProperty<Role> RoleProperty = P<UserGroupInRole>.RegisterRef<Role>(e => e.Role, RoleIdProperty);
        /// <summary>
        /// 角色
        /// </summary>
        public double RoleId
        {
            // Same double cast as UserGroupId, here over the role reference id.
            get { return (double)GetRefId(RoleIdProperty); }
            set { SetRefId(RoleIdProperty, value); }
        }
        /// <summary>
        /// 角色
        /// </summary>
        public Role Role
        {
            // Resolves the role through RoleProperty, which is registered on RoleIdProperty.
            get { return this.GetRefEntity(RoleProperty); }
            set { this.SetRefEntity(RoleProperty, value); }
        }

        /// <summary>
        /// A view property with no setter. Its value is read from Role.Name through the role
        /// reference, so it follows whichever role the id points to.
        /// </summary>
        [Label("角色名称")]
        public static readonly Property<string> RoleNameProperty = P<UserGroupInRole>.RegisterView(e => e.RoleName, p => p.Role.Name);
        [Label("角色名称")]
        public string RoleName
        {
            get { return this.GetProperty(RoleNameProperty); }
        }

        /// <summary>
        /// Read from Role.Description through the same reference, so it is only as current as the
        /// linked role.
        /// </summary>
        [Label("角色描述")]
        public static readonly Property<string> RoleDescriptionProperty = P<UserGroupInRole>.RegisterView(e => e.RoleDescription, p => p.Role.Description);
        [Label("角色描述")]
        public string RoleDescription
        {
            get { return this.GetProperty(RoleDescriptionProperty); }
        }

        /// <summary>
        /// A view over UserGroup.Name through the group reference. Changing UserGroupId changes
        /// which group this name comes from.
        /// </summary>
        [Label("用户组名称")]
        public static readonly Property<string> UserGroupNameProperty = P<UserGroupInRole>.RegisterView(e => e.UserGroupName, p => p.UserGroup.Name);
        [Label("用户组名称")]
        public string UserGroupName
        {
            get { return this.GetProperty(UserGroupNameProperty); }
        }

        /// <summary>
        /// A view over UserGroup.Description, read through the group reference like the name above.
        /// </summary>
        [Label("用户组描述")]
        public static readonly Property<string> UserGroupDescriptionProperty = P<UserGroupInRole>.RegisterView(e => e.UserGroupDescription, p => p.UserGroup.Description);
        [Label("用户组描述")]
        public string UserGroupDescription
        {
            get { return this.GetProperty(UserGroupDescriptionProperty); }
        }
    }
}
