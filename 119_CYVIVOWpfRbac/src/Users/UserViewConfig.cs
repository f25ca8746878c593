/*
 * Configures how User entities appear and registers a read-only extension property holding each
 * user's authentication provider name. The list view attaches three paged child lists (groups,
 * InvOrg memberships and roles) and a security detail panel. Each child is loaded through a
 * controller by the parent user's Id and falls back to an empty result. The query and selection
 * views narrow the columns to code, employee and card number.
 */
using CYVIVO.MetaModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Editors;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Security.Authentications;
using CYVIVO.Wpf.Rbac.Users.Commands;

namespace CYVIVO.Wpf.Rbac.Users
{
    [CompiledPropertyDeclarer]
    class UserViewConfig : CYVIVO.WPFViewConfig<User>
    {
        /// <summary>
        /// Read-only extension on User, computed per user by GetAuthenticateTypeName from the
        /// AuthenticateType value.
        /// </summary>
        [Label("认证方式")]
        public static readonly Property<string> AuthenticateTypeNameProperty = P<User>.RegisterExtensionReadOnly<string>(
           "AuthenticateTypeName", typeof(UserViewConfig), GetAuthenticateTypeName, User.AuthenticateTypeProperty);

        /// <summary>
        /// Maps the user's AuthenticateType to the provider name known by the current
        /// AuthenticateManager.
        /// </summary>
        public static string GetAuthenticateTypeName(User me)
        {
            return AuthenticateManager.Current.GetProviderName(me.AuthenticateType);
        }

        protected override void ConfigView()
        {
			// Besides the defaults, this adds password, export, enable/disable, employee link and
			// print commands. DisableUserCommand is enabled only for Active users.
			this.View
				.UseDefaultBehaviors()
                .UseDefaultCommands()
                .UseCommands(
				typeof(PasswordIntensityCommand),
                typeof(ExportCommand),
				typeof(ModifyPwdCommand),
				typeof(ResetPwdCommand),
				typeof(DisableUserCommand),
				typeof(EnableUserCommand),
				typeof(LinkEmployeeCommand), typeof(UnLinkEmployeeCommand),
				typeof(PrintQrCodeCommand), typeof(ImportPrintCommand), typeof(DownloadPrintTemplateCommand));
        }
        protected override void ConfigListView()
        {
            using (this.View.OrderProperties())
            {
                // Code is a fixed column and stays editable only while the user is new. Once
                // saved, PersistenceStatus is no longer New, so the cell turns read-only.
                this.View.Property(User.CodeProperty).FixColumn().Readonly(f => f.PersistenceStatus != Domain.PersistenceStatus.New);
                // The help text tells operators that a user must be linked to an employee to log
                // in.
                this.View.Property(p => p.EmployeeName).HasLabel("员工").UseListSetting(p => { p.HelpInfo = "用户必须关联员工才能登录系统"; });
                this.View.Property(p => p.State);
                this.View.Property(p => p.CardNumber);
                // The combo box binds each entry's Key as its value and Value as its display text.
                // The entries come from AuthenticateManager.Current.EnumToDictionary, supplied as
                // a delegate instead of a fixed list.
                this.View.Property(p => p.AuthenticateType).UseComboBoxEditor(cfg =>
                {
                    cfg.ValueMember = "Key";
                    cfg.DisplayMember = "Value";
                    cfg.ItemsSource = () => AuthenticateManager.Current.EnumToDictionary();
                }).Show(ShowInWhere.ListView|ShowInWhere.ChildrenList|ShowInWhere.CastedChildrenList);

                //配置子对象-UserGroup
                this.View.AttachChildrenProperty(typeof(UserInUserGroup), d =>
                {
                    // "GroupUser" picks the UserInUserGroup layout that lists the user's groups.
                    // Parent is taken with as, so a parent that is not a User yields an empty
                    // list.
                    var data = d as ChildPagingDataArgs;
                    var parent = d.Parent as User;
                    return parent == null ? new EntityList<UserInUserGroup>() :
                      AppRuntime.Service.Resolve<UserController>().GetGroupUserListByUserId(parent.Id,data.SortInfo,data.PagingInfo);
                }, "GroupUser", true);

                //配置子对象-InvOrgUser
                this.View.AttachChildrenProperty(typeof(UserInInvOrg), d =>
                {
                    // These two children read Parent through data, so they need d to be
                    // ChildPagingDataArgs. A null parent gives an empty list.
                    var data = d as ChildPagingDataArgs;
                    var parent = data.Parent.CastTo<User>();
                    return parent == null ? new EntityList<UserInInvOrg>() :
                      AppRuntime.Service.Resolve<InvOrgController>().GetInOrgUserListByUserId(parent.Id, data.SortInfo, data.PagingInfo);
                }, "InvOrgUser", true);

                //配置子对象-UserRole
                this.View.AttachChildrenProperty(typeof(UserInRole), d =>
                {
                    var data = d as ChildPagingDataArgs;
                    var parent = data.Parent.CastTo<User>();
                    return parent == null ? new EntityList<UserInRole>() :
                      AppRuntime.Service.Resolve<RoleController>().GetRoleUserByUserId(parent.Id, data.SortInfo, data.PagingInfo);
                }, "UserRole", true);

                // This detail always yields a UserSecurity. It falls back to a blank one when
                // there is no parent or when the controller returns null for that Id.
                this.View.AttachDetailChildrenProperty(typeof(UserSecurity), d =>
                {
                    var parent = d.Parent.CastTo<User>();
                    return parent == null ? new UserSecurity() :
                      (AppRuntime.Service.Resolve<UserController>().GetUserSecurityByUserId(parent.Id) ?? new UserSecurity());

                }).HasLabel("安全信息");
            }
            
        }
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Code);
            // Employee is chosen through a paged lookup that does not allow editing employee data
            // from the lookup.
            this.View.Property(p => p.Employee)
                .UsePagingLookUpEditor(p => {
                    p.AllowDataEdit = false;
                });
            this.View.Property(p => p.CardNumber);
        }
        /// <summary>
        /// Selection lists show only Code and Employee.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Employee);
        }
    }
}
