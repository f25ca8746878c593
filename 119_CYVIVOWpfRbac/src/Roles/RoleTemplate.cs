/*
 * Opens the role list screen from Role metadata and keeps ModuleModelFactory.ShowViewCount in step
 * with the number of open role screens. When one closes, it calls ClearInfo on the current
 * factory.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Rbac.Roles.Models;

namespace CYVIVO.Wpf.Rbac.Roles
{
    public class RoleTemplate : ListUITemplate
    {
        public RoleTemplate()
            : base(typeof(Role))
        {
        }

        protected override void OnUIGenerated(ControlResult ui)
        {
            // The handler is attached before the base call, so the decrement in MainView_Closed
            // pairs with the increment below for every generated UI.
            ui.MainView.Closed += MainView_Closed;
            base.OnUIGenerated(ui);
            ModuleModelFactory.ShowViewCount++;
        }

        private void MainView_Closed(object sender, EventArgs e)
        {
            ModuleModelFactory.ShowViewCount--;
            ModuleModelFactory.Current.ClearInfo();
        }
    }
}
