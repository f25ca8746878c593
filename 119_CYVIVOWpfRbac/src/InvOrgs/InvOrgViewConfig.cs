/*
 * Configures the generated WPF views for InvOrg entities and supplies a dialog that lets callers
 * pick organizations by code. The list view shows code, name and remark, drops the delete command,
 * and nests a paged child list of user memberships. That child list is loaded through
 * InvOrgController and uses the "UserInvOrg" view group. RbacInvOrgService builds its own list
 * view over all organizations, not only the current user's.
 */
using CYVIVO.MetaModel;
using CYVIVO.AutoUI;
using CYVIVO.Domain;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Wpf.Command;
using System;
using System.Linq;

namespace CYVIVO.Wpf.Rbac.InvOrgs
{
    [ViewConfig(TargetType = typeof(InvOrg))]
    class InvOrgViewConfig : WPFViewConfig<InvOrg>
    {
        protected override void ConfigView()
        {

            // Every InvOrg view gets inline editing plus save, undo, redo and export commands on
            // top of the default behaviors and commands.
            View.UseDefaultBehaviors().InlineEdit().UseDefaultCommands().UseCommands(typeof(ListSaveCommand)).UseCommands(typeof(UndoCommand)).UseCommands(typeof(RedoCommand)).UseCommands(typeof(ExportCommand));


        }

        protected override void ConfigListView()
        {

            // Organizations cannot be deleted from the list view even though the default commands
            // are in use.
            View.RemoveCommands<InvOrg>(WPFCommandNames.ListDelete);
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Remark);

            // The "UserInvOrg" group selects the member layout configured in
            // UserInInvOrgViewConfig.
            View.AttachChildrenProperty(typeof(UserInInvOrg), (w) =>
            {

                var parentArgs = w as ChildPagingDataArgs;

                // When no parent organization is available, an empty list is returned without
                // calling the controller.
                var parent = ((ChildDataArgs)parentArgs).Parent.CastTo<InvOrg>();
                if (parent == null)
                {
                    return new EntityList<UserInInvOrg>();
                }

                // Members are fetched by the parent's Id, passing the grid's sort and paging info
                // through.
                return AppRuntime.Service.Resolve<InvOrgController>().GetInOrgUserListByOrgCode(parent.Id, parentArgs.SortInfo, parentArgs.PagingInfo);
            }, "UserInvOrg", true);
        }

        protected override void ConfigDetailsView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Remark);

        }

        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Remark);

        }

        /// <summary>
        /// Name is the only query criterion offered.
        /// </summary>
        protected override void ConfigQueryView()
        {
            View.Property(p => p.Name);
        }
    }

    class RbacInvOrgService : CYVIVO.Common.InvOrg.IInvOrgService
    {
        /// <summary>
        /// Returns the codes of the selected rows when the workbench dialog result is 0, otherwise
        /// an empty list. The checkbox selector column is shown only for multi-selection, but row
        /// multi-select mode stays on either way.
        /// </summary>
        System.Collections.Generic.IList<int> CYVIVO.Common.InvOrg.IInvOrgService.ShowSelectedDialog(bool isMultiSelected)
        {
            var result = new System.Collections.Generic.List<int>();

            var view = AutoUI.ViewFactory.CreateListView(typeof(InvOrg), "ListView");

            view.Data = AppRuntime.Service.Resolve<InvOrgController>().GetInvOrgs();

            ((view.Control as DevExpress.Xpf.Grid.GridControl).View as DevExpress.Xpf.Grid.TableView).ShowCheckBoxSelectorColumn = true;       
            view.Control.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
            if (!isMultiSelected)
            {
                ((view.Control as DevExpress.Xpf.Grid.GridControl).View as DevExpress.Xpf.Grid.TableView).ShowCheckBoxSelectorColumn = false;
            }
            if (ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), view.Control, w =>
            {
                w.Title = "选择".L10N();
                w.MinHeight = 300;
            }) == 0)
            {
                foreach (InvOrg item in view.SelectedEntities.OfType<InvOrg>())
                {
                    result.Add(item.Code);
                }
            }
            return result;
        }
    }


}
