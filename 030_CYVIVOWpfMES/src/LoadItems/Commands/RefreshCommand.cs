/*
 * A list command that asks the related main view's current object to reload its load items and
 * confirms with a message.
 */
using CYVIVO.MES.LoadItems;
using CYVIVO.Wpf.Command;
using System;
namespace CYVIVO.Wpf.MES.LoadItems.Commands
{
    [Command(ImageName = "Refresh", Label = "刷新", GroupType = 30)]
    public class RefreshCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            var mainView = ((LogicalView)view).Relations.Find("mainView");
            // If the current object does not implement IRefreshLoadItemInfo, nothing happens and
            // no message is shown.
            if (mainView.Current is IRefreshLoadItemInfo refreshInfo)
            {
                refreshInfo.RefreshLoadItem();
                ClientRuntime.MessageService.ShowMessage("刷新成功！".L10N());
            }
        }
    }
}
