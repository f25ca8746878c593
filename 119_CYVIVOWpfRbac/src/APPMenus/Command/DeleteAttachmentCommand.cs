/*
 * Deletes the selected attachment rows through the base list delete. It then marks every
 * AppSubMenu returned for the current menu's Id as Deleted and saves them in one batch, reloading
 * the submenu child view only when it already held loaded data.
 */
using CYVIVO.Services;
using CYVIVO.Wpf;
using CYVIVO;
using CYVIVO.Wpf.Controls;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Rbac.APPMenus.Command
{
	[Command( ImageName="DeleteEntity", Label="删除", ToolTip="删除数据", Gestures="Delete", Location=CommandLocation.AfterLastGroup, GroupType=10)]
	internal class DeleteAttachmentCommand : ListDeleteCommand
	{
		public override void Execute(ListLogicalView view)
		{
			base.Execute(view);
			var vm2Json = Parent?.Current as AppMenu;
			var childview = Parent.GetChildView(typeof(CYVIVO.Rbac.APPMenus.AppSubMenu), FindChildViewBehavior.Recent);
			EntityList<AppSubMenu> appSubMenus = AppRuntime.Service.Resolve<AppsMenuController>().GetAppMenusByParentId(vm2Json.Id);
			if (appSubMenus != null)
			{
				appSubMenus?.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
				RepositoryFactory.Save(appSubMenus);
				if (childview.DataLoader.AnyLoaded)
				{
					childview.DataLoader.ReloadDataAsync();
				}
			}
		}
	}
}
