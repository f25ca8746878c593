/*
 * Toggles a navigation menu's favorite state through the identity service and then has the menu
 * builder reset its favorites.
 */
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.Wpf.Security;
using System;
using System.Windows.Input;

namespace CYVIVO.Wpf.Rbac.Menus.Controls
{
    public class FavoriteCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            // Relies on WPF's command manager to requery, so the enabled state updates whenever
            // input suggests a recheck.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // The parameter is expected to be a NavMenu; only menus with a module key can be
            // favorited.
            return (parameter as NavMenu).Menu.ModuleKey.IsNotEmpty();
        }

        public void Execute(object parameter)
        {
            var menu = parameter as NavMenu;
            // Adds when IsFavorite is set and removes otherwise, in both cases keyed by module
            // key.
            if (menu.IsFavorite)
                AppRuntime.Service.Resolve<IIdentityService>().AddFavority(menu.Menu.ModuleKey);
            else
                AppRuntime.Service.Resolve<IIdentityService>().RemoveFavority(menu.Menu.ModuleKey);

            AppRuntime.Service.Resolve<MenuBuilder>().ResetFavorites();
        }
    }
}
