/*
 * A menu command in the collection-control group. It clears the process-wide
 * AppRuntime.EnabledLocalizationCollect switch, then shows a localized confirmation through the
 * message service.
 */
using CYVIVO.Domain;
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;
using System.Windows;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 停用命令
    /// </summary>
    [Command(Label = "停用", ToolTip = "停用", Hierarchy = "收集控制", GroupType = CommandGroupType.Menus, ImageName = "Cancel")]
    public class DisableCollectionCommand : ViewCommand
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
            // The flag lives on AppRuntime, so it affects the whole process, not just this view.
            // EnableCollectionCommand sets it back to true.
            AppRuntime.EnabledLocalizationCollect = false;
            ClientRuntime.MessageService.ShowMessage("停用成功".L10N());
        }
    }
}
