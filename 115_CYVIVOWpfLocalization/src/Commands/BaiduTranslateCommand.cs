/*
 * A menu command that hands translation to TranslateCommandBase with the Baidu engine. The
 * constructor picks the engine, and CanExecute adds a busy check on top of the base rule.
 */
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 百度翻译命令
    /// </summary>
    [Command(ImageName = "Baidu", Label = "百度翻译", ToolTip = "百度翻译", GroupType = CommandGroupType.Menus)]
    public class BaiduTranslateCommand : TranslateCommandBase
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
        /// 初始化百度翻译命令
        /// </summary>
        public BaiduTranslateCommand()
        {
            Engine = new Baidu();
        }
    }
}
