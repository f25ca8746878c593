/*
 * Form save command that runs the base save handling first, then starts an asynchronous reload of
 * the view's data if any data has already been loaded.
 */
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.APPMenus.Command
{
    [Command(ImageName = "SaveEntity", Label = "保存", GroupType = CommandGroupType.TreeListCommandGroup)]
    class AppMenuSaveCommand : FormSaveCommand
    {
        protected override void OnSaved(DetailLogicalView view)
        {

            base.OnSaved(view);
            if (view.DataLoader.AnyLoaded)
                view.DataLoader.ReloadDataAsync();
        }
    }
}
