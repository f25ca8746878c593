/*
 * Links one user to one role as a root entity that is marked for criteria queries and implements
 * IInternalEntity. Each side is an id property with a reference property registered on it. View
 * properties pull the user's code, the employee name and the user state, and the role's code, name
 * and description, all through those references. A stored IsInternal flag marks the links that
 * UserInRoleDeleteRule refuses to delete.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 用户角色关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("角色与用户的关系")]
    [CriteriaQuery]
    [DisplayMember(nameof(Users.User))]
    public class UserInRole : DataEntity, IInternalEntity
    {
        /// <summary>
        /// 用户
        /// </summary>
        [Label("用户编码")]
        public static readonly IRefIdProperty UserIdProperty = P<UserInRole>.RegisterRefId(t => t.UserId);
        /// <summary>
        /// 用户
        /// </summary>
        public static readonly RefEntityProperty<Users.User> UserProperty = P<UserInRole>.RegisterRef<Users.User>(e => e.User, UserIdProperty);
        /// <summary>
        /// 角色
        /// </summary>
        [Label("角色编码")]
        public static readonly IRefIdProperty RoleIdProperty = P<UserInRole>.RegisterRefId(t => t.RoleId);
        /// <summary>
        /// 角色
        /// </summary>
        public static readonly RefEntityProperty<Role> RoleProperty = P<UserInRole>.RegisterRef<Role>(e => e.Role, RoleIdProperty);
        /// <summary>
        /// 用户
        /// </summary>
        public  double UserId
        {
            // Casts the stored reference id to double, the id type of both sides of this link.
            get { return (double)GetRefId(UserIdProperty); }
            set { SetRefId(UserIdProperty, value); }
        }

        /// <summary>
        /// 用户
        /// </summary>
        public Users.User User
        {
            // Resolves the user through UserProperty, the reference registered on UserIdProperty.
            get { return this.GetRefEntity(UserProperty); }
            set { this.SetRefEntity(UserProperty, value); }
        }

        /// <summary>
        /// 角色
        /// </summary>
        public  double RoleId
        {
            // Same double cast over the role reference id.
            get { return (double)GetRefId(RoleIdProperty); }
            set { SetRefId(RoleIdProperty, value); }
        }

        /// <summary>
        /// 角色
        /// </summary>
        public Role Role
        {
            // Resolves the role through RoleProperty, registered on RoleIdProperty.
            get { return this.GetRefEntity(RoleProperty); }
            set { this.SetRefEntity(RoleProperty, value); }
        }

        #region 扩展属性

        /// <summary>
        /// A view property with no setter. The code is read from User.Code through the user
        /// reference.
        /// </summary>
        [Label("用户")]
        public static readonly Property<string> UserCodeProperty = P<UserInRole>.RegisterView(e => e.UserCode, p => p.User.Code);
        [Label("用户")]
        public string UserCode
        {
            get { return this.GetProperty(UserCodeProperty); }
        }

        /// <summary>
        /// Reads two references deep, through User and then its Employee, so both must resolve for
        /// a name to appear.
        /// </summary>
        [Label("员工姓名")]
        public static readonly Property<string> UserNameProperty = P<UserInRole>.RegisterView(e => e.UserName, p => p.User.Employee.Name);
        [Label("员工姓名")]
        public string UserName
        {
            get { return this.GetProperty(UserNameProperty); }
        }

        /// <summary>
        /// Typed State rather than string, so the view carries the user's state value itself.
        /// </summary>
        [Label("用户状态")]
        public static readonly Property<State> UserStateProperty = P<UserInRole>.RegisterView(e => e.UserState, p => p.User.State);
        [Label("状态")]
        public State UserState
        {
            get { return this.GetProperty(UserStateProperty); }
        }

        /// <summary>
        /// A view over Role.Code. RoleUserConfig's duplicate message reads the same code straight
        /// from Role.
        /// </summary>
        [Label("角色代码")]
        public static readonly Property<string> RoleCodeProperty = P<UserInRole>.RegisterView(e => e.RoleCode, p => p.Role.Code);
        [Label("角色代码")]
        public string RoleCode
        {
            get { return this.GetProperty(RoleCodeProperty); }
        }


        /// <summary>
        /// A view over Role.Name through the role reference.
        /// </summary>
        [Label("角色名称")]
        public static readonly Property<string> RoleNameProperty = P<UserInRole>.RegisterView(e => e.RoleName, p => p.Role.Name);
        [Label("角色名称")]
        public string RoleName
        {
            get { return this.GetProperty(RoleNameProperty); }
        }

        /// <summary>
        /// A view over Role.Description through the role reference.
        /// </summary>
        [Label("角色描述")]
        public static readonly Property<string> RoleDescriptionProperty = P<UserInRole>.RegisterView(e => e.RoleDescription, p => p.Role.Description);
        [Label("角色描述")]
        public string RoleDescription
        {
            get { return this.GetProperty(RoleDescriptionProperty); }
        }

        /// <summary>
        /// Registered as a normal property rather than a view. Since RoleUserConfig maps all
        /// properties, it is a column of the link table and can be set.
        /// </summary>
        [Label("是否内置关系")]
        public static readonly Property<Boolean> IsInternalProperty = P<UserInRole>.Register(e => e.IsInternal);
        /// <summary>
        /// 是否内置关系
        /// </summary>
        [Label("是否内置关系")]
        public Boolean IsInternal
        {
            get { return this.GetProperty(IsInternalProperty); }
            set { this.SetProperty(IsInternalProperty, value); }
        }

        #endregion
    }
}
