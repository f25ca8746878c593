/*
 * This list save for menus stamps Platform.WPF on each new menu before saving. After the base save
 * handling, it has MenuNotifyer reload the menus.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using System.Linq;
using CYVIVO.Wpf.Common.Menus;
using CYVIVO.Common.Platform;

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
	/// <summary>
	/// 保存命令
	/// </summary>
	[Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存数据", Gestures = "Ctrl+S", GroupType = 10)]
	public class SaveMenuCommand : ListSaveCommand
	{
		protected override void OnSaved(ListLogicalView view)
		{
			base.OnSaved(view);
			// The reload runs after the base OnSaved.
			MenuNotifyer.ReloadMenu();
		}

		protected override void OnSaving(ListLogicalView view)
		{
			// Only menus with New status are stamped, so existing menus keep their platform.
			view.Data.OfType<Menu>().ToList().Where(p => p.PersistenceStatus == PersistenceStatus.New).ForEach(p =>
			{
				p.Platform = Platform.WPF;
			});
		}
	}


}
