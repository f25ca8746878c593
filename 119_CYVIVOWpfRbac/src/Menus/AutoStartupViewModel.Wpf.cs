/*
 * Sets up the details view of AutoStartupViewModel: a save command, the menu's module key and
 * label, and the user list drawn with the AutoStartupView view group.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Users;

namespace CYVIVO.Wpf.Rbac.Menus
{
    class AutoStartupViewModelViewConfig : WPFViewConfig<AutoStartupViewModel>
    {
        /// <summary>
        /// UserViewConfig compares its ViewGroup with this name, so the user list shown here gets
        /// the auto-startup commands and columns.
        /// </summary>
        public const string AutoStartupView = "AutoStartupView";
        protected override void ConfigDetailsView()
        {

            View.UseCommands(typeof(Commands.SaveAutoStartupCommand));
            View.Property(p => p.Menu.ModuleKey);
            View.Property(p => p.Menu.Label);
            View.ChildrenProperty(p => p.UserList).Show(ChildShowInWhere.All).UseViewGroup(AutoStartupView);
        }
    }
}
