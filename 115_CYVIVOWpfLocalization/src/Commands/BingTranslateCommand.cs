/*
 * A menu command that hands translation to TranslateCommandBase with the Bing engine. The
 * constructor picks the engine, and CanExecute adds a busy check on top of the base rule.
 */
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 必应翻译命令
    /// </summary>
    [Command(ImageName = "Bing", Label = "必应翻译", ToolTip = "必应翻译", GroupType = CommandGroupType.Menus)]
    public class BingTranslateCommand : TranslateCommandBase
    {
        /// <summary>
        /// 确认命令是否可执行
        /// </summary>
        /// <param name="view">逻辑视图</param>
        /// <returns>是否可执行</returns>
        public override bool CanExecute(ListLogicalView view)
        {
            // The command is disabled while _isTranslating is true, so a second run cannot start
            // before the current one ends. Otherwise the base class decides.
            return !_isTranslating && base.CanExecute(view);
        }
        /// <summary>
        /// 初始化必应翻译命令
        /// </summary>
        public BingTranslateCommand()
        {
            Engine = new Bing();
        }
    }
}
