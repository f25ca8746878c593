/*
 * Adds commands and columns to the User views only in the AutoStartupView group, meaning the user
 * list of the auto-startup view model.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Users;

namespace CYVIVO.Wpf.Rbac.Menus
{
    class UserViewConfig : WPFViewConfig<User>
    {

        protected override void ConfigView()
        {
            // Every other view group gets no configuration from this override.
            if (ViewGroup == AutoStartupViewModelViewConfig.AutoStartupView)
            {
                View.UseCommands(typeof(Commands.LookupAutoStartupUserCommand), typeof(Command.ListDeleteCommand));
                // Code and EmployeeCode are shown everywhere in this group.
                View.Property(p => p.Code).Show(ShowInWhere.All);
                View.Property(p => p.EmployeeCode).Show(ShowInWhere.All);
    
            }
        }
    }
}
