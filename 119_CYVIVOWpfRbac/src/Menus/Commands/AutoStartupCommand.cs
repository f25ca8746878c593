
/*
 * A list toolbar command opens a tab for the current menu's module, listing the users set to
 * auto-start it after login, for editing.
 */
using System;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.Rbac.Menus;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
	/// <summary>
	/// 登录自启启动
	/// </summary>
	[Command(ImageName = "CheckCircleOutline", Label = "登录自启", ToolTip = "登录成功后自动启动该功能", Location = CYVIVO.MetaModel.View.CommandLocation.Toolbar)]
	public class AutoStartupCommand : ListViewCommand
	{
		public override bool CanExecute(ListLogicalView view)
		{
			var menu = View.Current as Menu; 
			// The command is enabled only when the current row is a Menu with a non-empty
			// ModuleKey.
			return menu!=null&& menu.ModuleKey.IsNotEmpty();
		}
		public override void Execute(ListLogicalView view)
		{
			var ux = new DetailsUITemplate<AutoStartupViewModel>();
			var ui = ux.CreateUI();
             
			 var vm = new AutoStartupViewModel();
			vm.Menu = View.Current as Menu;
			 // The list is preloaded with the module's current auto-start users from
			 // MenuController.
			 vm.UserList.AddRange( AppRuntime.Service.Resolve<MenuController>().GetAutoStartUsers(vm.Menu.ModuleKey));
			 
			ui.MainView.Data = vm;
			// The menu Id is part of the view key, so each menu gets its own tab key.
			ClientRuntime.Workbench.ShowView( "AutoStartupViewModel" + vm.Menu.Id, w =>
			 {
				 w.Title = "登录自启-" + vm.Menu.Label; 
				 return ui.Control;
			 }); 

		}
	}
}
