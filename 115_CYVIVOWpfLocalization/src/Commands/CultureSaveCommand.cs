/*
 * A list save for cultures. After the base save finishes, it reloads the data if anything had been
 * loaded, then refreshes the control.
 */
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 保存文化命令
    /// </summary>
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存数据", Gestures = "Ctrl+S", GroupType = CommandGroupType.Toolbar)]
    public class CultureSaveCommand : ListSaveCommand
    {
        /// <summary>
        /// 保存成功之后
        /// </summary>
        /// <param name="view">逻辑视图</param>
        protected override void OnSaved(ListLogicalView view)
        {
            base.OnSaved(view);
            // Data is reloaded only when the loader has loaded data before. The reload is started
            // asynchronously and not awaited, so RefreshControl runs right away.
            if (view.DataLoader.AnyLoaded)
            {
                view.DataLoader.ReloadDataAsync();
            }
            view.RefreshControl();
        }
    }
}
