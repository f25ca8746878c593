/*
 * Saves the auto-start edits for one module. It sends the ids of users with New status as
 * additions and the ids in the list's DeletedList as removals, then marks the list saved and shows
 * a message.
 */
using System;
using CYVIVO.Common.Users;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.Rbac.Menus;
using CYVIVO.Wpf.Command;
 

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
	/// <summary>
	/// 保存命令
	/// </summary>
	[Command(ImageName = "SaveEntity", Label = "保存", GroupType = 3, ToolTip = "保存", Location = CYVIVO.MetaModel.View.CommandLocation.Toolbar)]
	public class SaveAutoStartupCommand : DetailViewCommand
	{
		public override void Execute(DetailLogicalView view)
		{
			var vm = view.Current as AutoStartupViewModel;
			// Removed users are read from DeletedList, not from the visible list.
			var deluserids = vm.UserList.DeletedList.OfType<User>().Select(p => p.Id).ToList();
			var adduserids = vm.UserList.OfType<User>().Where(p => p.PersistenceStatus == PersistenceStatus.New).Select(p => p.Id).ToList();
			
			AppRuntime.Service.Resolve<MenuController>().SaveAutoStart(vm.Menu.ModuleKey,adduserids,deluserids);
			// This runs only after SaveAutoStart returns; if that call throws, the list keeps its
			// pending changes.
			vm.UserList.MarkSaved();
			

			ClientRuntime.MessageService.ShowInstantMessage("保存成功".L10N());

			
		}
	}
}
