/*
 * Opens the module of the Menu passed as command parameter; one static instance is shared by the
 * bar buttons.
 */
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.Wpf.Rbac.Menus.Models;
using System;
using System.Windows.Input;

namespace CYVIVO.Wpf.Rbac.Menus.Controls
{
    public class MenuCommand : ICommand
    {
        public static MenuCommand Instance = new MenuCommand();

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // The command is always enabled; any filtering is done when items are built.
            return true;
        }

        public void Execute(object parameter)
        {
            var menu = parameter as Menu;
            // The parameter must be a Menu; any other value leaves menu null here.
            menu.OpenModule();
        }
    }
}
