/*
 * Configures every view of the Role entity and splits the detail form into view groups. ConfigView
 * declares two extra groups, Permissions and AppMenusPermissions, and each renders a five-column
 * detail whose field uses a dedicated editor. The default group gets inline editing with save,
 * undo, redo, export and permission-editing commands. The list view adds paged child lists for the
 * role's users and user groups from RoleController, plus the permission and app-menu children. The
 * details view attaches the role itself as a tab under each extra group, which is how the
 * permission editors are reached.
 */
using DevExpress.Mvvm.UI.Interactivity;
using System.Linq;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Utilities;
using CYVIVO.Wpf.Command;
using CYVIVO.Rbac.Roles;
using CYVIVO.Wpf.Rbac.Roles.Commands;
using CYVIVO.MetaModel.View;
using DevExpress.Xpf.Core;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Rbac.Roles
{
    /// <summary>
    /// 表示角色<see cref="Role"/>的界面配置。
    /// </summary>
    [CompiledPropertyDeclarer]
    internal class RoleViewConfig : WPFViewConfig<Role>
    {

        /// <summary>
        /// 权限视图分组。
        /// </summary>
        public const string PermissionsViewGroup = "Permissions";

        /// <summary>
        /// App权限视图分组。
        /// </summary>
        public const string AppMenusPermissionsViewGroup = "AppMenusPermissions";

        /// <summary>
        /// 编码只读属性。
        /// </summary>
        public static readonly Property<bool> CodeReadOnlyProperty =
            P<Role>.RegisterExtensionReadOnly<bool>("CodeReadOnly", typeof(RoleViewConfig), GetCodeReadOnly);

        /// <summary>
        /// 获取编码只读属性
        /// </summary>
        public static bool GetCodeReadOnly(Role me)
        {
            // Returns true for every status except New, so Code stays editable only while the role
            // is still New.
            return me.PersistenceStatus != PersistenceStatus.New;
        }

        /// <summary>
        /// 配置视图。
        /// </summary>
        protected override void ConfigView()
        {
            View.UseDefaultBehaviors();
            // Both groups are declared on every pass, before ViewGroup picks the one branch that
            // configures the current view.
            View.DeclareExtendViewGroup(PermissionsViewGroup);
            View.DeclareExtendViewGroup(AppMenusPermissionsViewGroup);
            if (ViewGroup == PermissionsViewGroup)
            {
                View.UseDetail(5);
                View.RemoveCommands(WPFCommandNames.CustomizeUI);
                using (View.OrderProperties(1))
                {
                    // The permissions tab consists of Id rendered through PermissionsEditor and
                    // ordered first. The last ShowInDetail argument is false here but true in the
                    // app-menu group.
                    View.Property(p => p.Id).Show(ShowInWhere.All)
                        .UseEditor("PermissionsEditor")
                        .ShowInDetail(-1, 5, null, false);
                }
            }
            else if (ViewGroup == AppMenusPermissionsViewGroup)
            {
                View.UseDetail(5);
                View.RemoveCommands(WPFCommandNames.CustomizeUI);
                using (View.OrderProperties(1))
                {
                    // This mirrors the Permissions branch, but binds TreePId to
                    // AppMenuPermissionsEditor instead.
                    View.Property(p => p.TreePId).Show(ShowInWhere.All)
                        .UseEditor("AppMenuPermissionsEditor")
                        .ShowInDetail(-1, 5, null, true);
                }
            }
            else
            {
                // Outside the two permission groups, Role is edited inline and saved through
                // ListSaveCommand, with EditPermissionsCommand added alongside the default
                // commands.
                View.InlineEdit()
                     .UseDefaultCommands()
                     .UseCommands(typeof(ListSaveCommand))
                     .UseCommands(typeof(UndoCommand))
                     .UseCommands(typeof(RedoCommand))
                     .UseCommands(typeof(ExportCommand))
                     .UseCommands(typeof(EditPermissionsCommand));
            }
        }

        protected override void ConfigListView()
        {

            // Code is read-only through CodeReadOnlyProperty rather than a fixed flag, so a New
            // role can still take a code in the grid while saved ones cannot.
            View.Property(p => p.Code).Readonly(CodeReadOnlyProperty);
            View.Property(p => p.Name);
            View.Property(p => p.Description);
            View.Property(p => p.IsAdmin).UseListSetting(p => { p.HelpInfo = "超级管理员权限，部分功能只有超级管理员才能使用，超级管理员能操作所有的模块"; });
            
            //设置分配用户界面
            View.AttachChildrenProperty(typeof(UserInRole),args => {
                // The args are cast to ChildPagingDataArgs to get the parent role and the sort and
                // paging settings, which go to RoleController unchanged.
                var data = args as ChildPagingDataArgs;
                var me = data.Parent.CastTo<Role>();
                // A parent that does not cast to Role yields an empty list, and RoleController is
                // not called.
                if (me == null)
                {
                    return new EntityList<UserInRole>();
                }
                return RF.Resolve<RoleController>().GetRoleUserByRoleId(me.Id, data.SortInfo, data.PagingInfo);
            }, "RoleUser",true).OrderNo = 1;
            //设置分配用户组界面
            View.AttachChildrenProperty(typeof(UserGroupInRole), args => {
                // This follows the same pattern as the user list, but fetches the user groups
                // assigned to the role.
                var data = args as ChildPagingDataArgs;
                var me = data.Parent.CastTo<Role>();
                if (me == null)
                {
                    return new EntityList<UserGroupInRole>();
                }
                return RF.Resolve<RoleController>().GetUserGroupListByRoleId(me.Id, data.SortInfo, data.PagingInfo);
            }, "RoleUserGroup", true).OrderNo = 2;
            // OrderNo values 1, 2 and 3 place users, user groups and permissions in that order.
            // AppMenuPermissionList gets no OrderNo.
            View.ChildrenProperty(p => p.PermissionAllowList).Show().OrderNo = 3;
            View.ChildrenProperty(p => p.AppMenuPermissionList).Show();
        }

        protected override void ConfigDetailsView()
        {
            // Unlike the list, where Code locks only after the New status, the detail form shows
            // Code read-only for every role.
            View.Property(p => p.Code).Readonly(true);
            View.Property(p => p.Name);
            View.Property(p => p.Description);
            View.Property(p => p.IsAdmin).UseFormSetting(p => { p.HelpInfo = "超级管理员权限，部分功能只有超级管理员才能使用，超级管理员能操作所有的模块"; });
            // Each tab shows the parent role again in one of the extra view groups, so the
            // matching ConfigView branch supplies the editor for that tab.
            View.AttachDetailChildrenProperty(typeof(Role), e => e.Parent, PermissionsViewGroup)
                .HasLabel("权限配置").Show(ChildShowInWhere.Tab);
            View.AttachDetailChildrenProperty(typeof(Role), e => e.Parent, AppMenusPermissionsViewGroup)
                .HasLabel("App权限配置").Show(ChildShowInWhere.Tab);
        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.IsAdmin);
        }

        protected override void ConfigSelectionView()
        {
            // The selection view shows Description as well as the Code, Name and IsAdmin fields
            // used by the query view.
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Description);
            View.Property(p => p.IsAdmin);
        }
    }
}
