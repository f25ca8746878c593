/*
 * A delete command for the culture list. It refuses when no Culture is selected, or when the
 * selected culture's code matches the configured DevCulture setting.
 */
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 删除文化命令
    /// </summary>
    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", GroupType = CommandGroupType.Toolbar)]
    public class DeleteCultureCommand : ListDeleteCommand
    {
        /// <summary>
        /// 确定命令是否可执行
        /// </summary>
        /// <param name="view">逻辑视图</param>
        /// <returns>true or false</returns>
        public override bool CanExecute(ListLogicalView view)
        {
            // Any current item that is not a Culture, including no selection, disables deletion.
            var culture = view.Current as Culture;
            if (culture == null)
            {
                return false;
            }
            // DevCulture names the culture that must stay. Its code is compared with
            // EqualsIgnoreCase, and this rule replaces base.CanExecute entirely.
            var devCulture = AppRuntime.Config.Get<string>("DevCulture");
            if (culture.Code.EqualsIgnoreCase(devCulture))
                return false;
            return true;
        }
    }
}
