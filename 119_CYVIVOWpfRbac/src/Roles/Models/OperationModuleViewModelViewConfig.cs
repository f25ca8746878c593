/*
 * Configures the operation-module list so that each row shows its Name and has a PermissionAllow
 * child list. That child list is fetched on demand from RoleController, using the row's module,
 * scope and operation keys.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;
using CYVIVO.Utilities;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Rbac.Roles.Commands;
using CYVIVO.Wpf.Rbac.Roles.Models;

namespace CYVIVO.Wpf.Rbac.Roles.Models
{
    internal class OperationModuleViewModelViewConfig : WPFViewConfig<OperationModuleViewModel>
    {
        protected override void ConfigListView()
        {
            View.Property(p => p.Name);

            // The "PermissionAllow" name passed here is the same view group that
            // PermissionAllowViewConfig declares and checks before adding its role lookup command.
            View.AttachChildrenProperty(typeof(PermissionAllow), c =>
            {
                var op = c.Parent as OperationModuleViewModel;
                // Rows with no Core get an empty list, so no lookup is made without the three
                // keys.
                if (op.Core == null)
                {
                    return new EntityList<PermissionAllow>();
                }
                var ctr = RF.Resolve<RoleController>();
                var entities = ctr.GetPermissionAllowRoleBy(op.Core.ModuleKey, op.Core.ScopeKey, op.Core.OperationKey);
                return entities;
            }, "PermissionAllow", true);
        }
    }
}
