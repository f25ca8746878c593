/*
 * A menu command that uses the YouDao engine through TranslateCommandBase. It is offered only for
 * a selected culture whose code starts with "en", and never while a translation is running.
 */
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;
using System;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 有道翻译命令
    /// </summary>
    [Command(ImageName = "Translate", Label = "有道翻译", ToolTip = "有道翻译", GroupType = CommandGroupType.Menus)]
    public class YoudaoTranslateCommand : TranslateCommandBase
    {
        /// <summary>
        /// 确认命令是否可执行
        /// </summary>
        /// <param name="view">逻辑视图</param>
        /// <returns>是否可执行</returns>
        public override bool CanExecute(ListLogicalView view)
        {
            var current = view.Current as Culture;
            // This rule replaces base.CanExecute. A culture coded "en-US" enables it, while
            // "fr-FR" or no selection disables it. StartsWith is case-sensitive here, so "EN-US"
            // does not match.
            return
                     !_isTranslating
                     && (current != null && current.Code.StartsWith("en"));
        }
        /// <summary>
        /// 初始化有道翻译命令
        /// </summary>
        public YoudaoTranslateCommand()
        {
            Engine = new YouDao();
        }
    }
}
