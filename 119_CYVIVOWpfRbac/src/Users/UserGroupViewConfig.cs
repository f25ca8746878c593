/*
 * Configures how UserGroup appears: an inline-editable list with default, save, undo, redo and
 * export commands, plus details and query forms. The list shows code, name and description and
 * carries two paged child lists. UserController loads each child list by the parent group's Id,
 * using the sort and paging info from the child arguments. A child list comes back empty when
 * there is no parent group.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Editors;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac.Roles;
using CYVIVO.Wpf.Command;
using CYVIVO.Rbac.InvOrgs;

namespace CYVIVO.Wpf.Rbac.Users
{
    class UserGroupViewConfig : CYVIVO.WPFViewConfig<UserGroup>
    {
        protected override void ConfigView()
        {
            this.View
                .UseDefaultBehaviors()
                .InlineEdit()
                .UseDefaultCommands()
                .UseCommands(
                typeof(ListSaveCommand),
                typeof(UndoCommand),
                typeof(RedoCommand),
                typeof(ExportCommand)
                );
        }

        protected override void ConfigListView()
        {

            //配置列
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Description);

            // The "UserGroup" view group picks the UserInUserGroupViewConfig layout that lists the
            // group's member users.
            this.View.AttachChildrenProperty(typeof(UserInUserGroup), d =>
             {
                 // d is cast with as, so data may be null. When the parent group is null, an empty
                 // list returns before data is used.
                 var data = d as ChildPagingDataArgs;
                 var parent = d.Parent.CastTo<UserGroup>();
                 return parent == null ? new EntityList<UserInUserGroup>() :
                   AppRuntime.Service.Resolve<UserController>().GetGroupUserListByUserGroupId(parent.Id, data.SortInfo, data.PagingInfo);
             }, "UserGroup", true);
            // The group's roles load the same way, under the "UserGroupRole" view group.
            this.View.AttachChildrenProperty(typeof(UserGroupInRole), d =>
             {
                 var data = d as ChildPagingDataArgs;
                 var parent = d.Parent.CastTo<UserGroup>();
                 return parent == null ? new EntityList<UserGroupInRole>() :
                   AppRuntime.Service.Resolve<UserController>().GetRoleListByUserGroupId(parent.Id, data.SortInfo, data.PagingInfo);
             }, "UserGroupRole", true);
        }

        protected override void ConfigDetailsView()
        {
            //配置列
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Description);
        }
        /// <summary>
        /// Groups can be queried by Code and Name only.
        /// </summary>
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
        }
    }
}
