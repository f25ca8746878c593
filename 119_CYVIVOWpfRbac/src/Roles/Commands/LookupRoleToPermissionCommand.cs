/*
 * Lets the user pick roles that are then granted one operation, where the parent list's current
 * item is an OperationModuleViewModel carrying module, scope and operation keys. Enabling needs
 * exactly one selected operation with a Core. Existing grants for those three keys are loaded as
 * the selected items. New items are stamped with the same keys. When Core is admin-only, a handler
 * hooked at query time cuts the role result list down to admin roles.
 */
using CYVIVO.Wpf.Rbac.Roles;
using CYVIVO.Wpf.Rbac.Roles.Models;
using CYVIVO;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Rbac.Roles;

namespace CYVIVO.Wpf.Rbac.Roles.Commands
{
    [Command(ImageName = "PlaylistCheck", Label = "选择角色", ToolTip = "选择角色", GroupType=MetaModel.View.CommandLocateGroup.数据,DisplayMode=MetaModel.View.CommandDisplayMode.列表工具栏按钮)]
    public class LookupRoleToPermissionCommand : LookupCommand
    {
        /// <summary>
        /// Enabled only when the parent has a current item, exactly one entity is selected in the
        /// parent list, this view can add items, and the current operation has a Core.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.Parent == null) return false;
            if (view.Parent?.Current != null && view.Parent.CastTo<ListLogicalView>().SelectedEntities.Count == 1 && view.CanAddItem())
            {
                return (view.Parent?.Current as OperationModuleViewModel).Core != null;
            }
            return false;
        }

        protected override IRefEntityProperty ToProperty => null;
        protected override void OnSelectionViewCreated(ControlResult ui)
        {
            ui.MainView.QueryView.Querying += this.QueryView_Querying;
            base.OnSelectionViewCreated(ui);
        }

        public override void Execute(ListLogicalView view)
        {
            // After the lookup's base handling, the parent data is marked saved so the selection
            // does not leave it flagged as changed.
            base.Execute(view);
            (view.Parent.Data as IDirtyAware).MarkSaved();
        }
        /// <summary>
        /// Removing before adding keeps a single subscription even when several queries run against
        /// the same result view.
        /// </summary>
        private void QueryView_Querying(object sender, QueryEventArgs e)
        {
            (e.ResultView as ListLogicalView).DataLoader.DataLoaded -= this.DataLoader_DataLoaded;
            (e.ResultView as ListLogicalView).DataLoader.DataLoaded += this.DataLoader_DataLoaded;
        }

        private void DataLoader_DataLoaded(object sender, DataLoadedEventArgs e)
        {
            // When the operation is restricted to admins, the loaded role list is replaced by only
            // the roles whose IsAdmin is true.
            if ((this.View.Parent.Current as OperationModuleViewModel).Core.IsOnlyAdmin)
                e.Data = (e.Data as EntityList<Role>).Where(f=>f.IsAdmin).AsEntityList();
        }

        /// <summary>
        /// Loads the entries of this view's entity type whose module, scope and operation keys
        /// equal those of the parent's operation; these serve as the already selected items.
        /// </summary>
        protected override IDomainComponent LoadSelectedViewDataCore(Entity parent)
        {
            var vm = parent as OperationModuleViewModel;
            var criteria = new CommonQueryCriteria();
            criteria.Add(PermissionAllow.ModuleKeyProperty, vm.Core.ModuleKey);
            criteria.Add(PermissionAllow.ScopeKeyProperty, vm.Core.ScopeKey);
            criteria.Add(PermissionAllow.OperationKeyProperty, vm.Core.OperationKey);
            return RepositoryFactory.Find(this.View.EntityType).GetBy(criteria);
        }

        /// <summary>
        /// Copies the three keys of the current parent operation onto the entity, tying it to that
        /// operation.
        /// </summary>
        protected override Entity SetToPropertyValue(Entity entity)
        {
            var vm = (this.View.Parent.Current as OperationModuleViewModel);
            entity.SetProperty(PermissionAllow.ModuleKeyProperty,vm.Core.ModuleKey);
            entity.SetProperty(PermissionAllow.ScopeKeyProperty, vm.Core.ScopeKey);
            entity.SetProperty(PermissionAllow.OperationKeyProperty, vm.Core.OperationKey);
            return entity;
        }
    }
}
