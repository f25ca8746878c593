/*
 * A user picker for the auto-start editor. Its list queries through
 * MenuController.FindAutoStartUsers with the module key of the parent view model. When the dialog
 * closes, the selected users are added to that view model's UserList.
 */
using CYVIVO.View.Workbench;
using System;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
 

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
	/// <summary>
	/// 选择自启用户
	/// </summary>
	[Command(ImageName = "PlaylistCheck", Label = "选择", ToolTip = "选择", GroupType=10, DisplayMode =CYVIVO.MetaModel.View.CommandDisplayMode.Text)]
	internal class LookupAutoStartupUserCommand : ListViewCommand
	{
		public override void Execute(ListLogicalView view)
		{
			var viewModel = view.Parent.Current as AutoStartupViewModel;
			var ux = new ListUITemplate<User>();
			var ui = ux.CreateUI();
			// The provider runs for each query, passing the query as a CriteriaQuery together with
			// the module key.
			ui.MainView.QueryView.DataProvider = q =>
			 {
				 return AppRuntime.Service.Resolve<MenuController>().FindAutoStartUsers(q as CriteriaQuery, viewModel.Menu.ModuleKey);
			 };
			 
			ClientRuntime.Workbench.ShowDialog(  ui, w =>
			 {
				 w.Title = "选择用户".L10N();
				 w.Closing += (x, y) =>
				 {
					 var enentities = (ui.MainView as ListLogicalView).SelectedEntities;
					 foreach (User item in enentities)
					 {
						 // The New status is what SaveAutoStartupCommand uses to collect the ids
						 // of added users.
						 item.PersistenceStatus = PersistenceStatus.New;
						// A lookup by Id keeps a user who is already in the list from being added
						// twice.
						if( viewModel.UserList.Find(item.Id, false)==null)
						 viewModel.UserList.Add(item);
					 }
				};
			});

		}
	}
}
