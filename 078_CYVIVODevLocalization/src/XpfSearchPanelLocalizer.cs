/*
 * Replaces the DevExpress WPF search panel's captions with Chinese literals passed through L10N
 * and keyed by SearchPanelStringId, and leaves every other id to the base SearchPanelLocalizer.
 */
using System;
#region Using Directives

using DevExpress.Xpf.Core;

#endregion

namespace CYVIVO.Dev.Localization
{
    public class XpfSearchPanelLocalizer : SearchPanelLocalizer
    {
        /// <summary>
        /// Each matched id returns L10N applied to its literal, and unmatched ids return the base
        /// result unchanged.
        /// </summary>
        public override string GetLocalizedString(SearchPanelStringId id)
        {
            switch (id)
            {
                case SearchPanelStringId.ReplaceButton:
                    return "替换".L10N();
                case SearchPanelStringId.ReplaceAllButton:
                    return "替换所有".L10N();
                case SearchPanelStringId.CloseButton:
                    return "关闭".L10N();
                case SearchPanelStringId.FindNextButton:
                    return "查找下一个".L10N();
                case SearchPanelStringId.FindPrevButton:
                    return "查找上一个".L10N();
                case SearchPanelStringId.FindOptionsButton:
                    return "查找设置".L10N();
                case SearchPanelStringId.FindTextBox:
                    return "查找".L10N();
                // The replace text box and the replace button share one literal but remain
                // separate cases.
                case SearchPanelStringId.ReplaceTextBox:
                    return "替换".L10N();
                case SearchPanelStringId.MatchCase:
                    return "区分大小写".L10N();
                case SearchPanelStringId.MatchRegEx:
                    return "正则表达式".L10N();
                case SearchPanelStringId.MatchWholeWord:
                    return "整个单词".L10N();
                // Ids with no case above keep the library's default text, with no L10N call.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
