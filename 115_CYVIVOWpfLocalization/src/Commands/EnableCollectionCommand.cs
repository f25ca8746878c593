/*
 * A menu command in the collection-control group. It sets the process-wide
 * AppRuntime.EnabledLocalizationCollect switch to true, then shows a localized confirmation
 * through the message service.
 */
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;
using System.Windows;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 启用命令
    /// </summary>
    [Command(Label = "启用", ToolTip = "启用", Hierarchy = "收集控制", GroupType = CommandGroupType.Menus, ImageName = "Play")]
    public class EnableCollectionCommand : ViewCommand
    {
        /// <summary>
        /// 确定命令是否可执行
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override bool CanExecute(LogicalView view)
        {
            // The command is offered regardless of the view or its selection.
            return true;
        }
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="view"></param>
        public override void Execute(LogicalView view)
        {
            // The flag lives on AppRuntime, so it affects the whole process.
            // DisableCollectionCommand clears it again.
            AppRuntime.EnabledLocalizationCollect = true;
            ClientRuntime.MessageService.ShowMessage("启用成功".L10N());
        }
    }
}
