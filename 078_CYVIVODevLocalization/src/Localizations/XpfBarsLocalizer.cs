/*
 * Supplies Chinese captions for the WPF bars, ribbon and toolbar customization UI by overriding
 * the one lookup method of the DevExpress BarsLocalizer. The library asks GetLocalizedString for
 * text by BarsStringId. A listed id gets a fixed Chinese literal, which is handed to the L10N
 * extension method, and that call's result becomes the caption. An id with no case falls through
 * to the base localizer, so this class overrides only a chosen subset and keeps no state between
 * calls.
 */
using System;
using CYVIVO.Dev.Localization;

namespace CYVIVO.Dev.Localization.Localizations
{
    using DevExpress.Xpf.Bars;

    /// <summary>
    /// Has no fields, so every answer depends only on the id passed in and on what L10N returns for
    /// the chosen literal.
    /// </summary>
    public class XpfBarsLocalizer : BarsLocalizer
    {
        /// <summary>
        /// Works as a flat lookup. The switch compares the id with the listed cases and returns on
        /// the first match. C# forbids two case labels for the same enum value, so each id has
        /// exactly one fixed answer here.
        /// </summary>
        public override string GetLocalizedString(BarsStringId id)
        {
            switch (id)
            {
                // Automatic, ImageAndTextStyle and RibbonLocationAutomatic all pass the same
                // literal to L10N. Each case still holds its own copy, so editing one of them
                // leaves the other two unchanged.
                case BarsStringId.Automatic:
                    return "默认".L10N();
                case BarsStringId.Far:
                    return "远处".L10N();
                case BarsStringId.Near:
                    return "附近".L10N();
                case BarsStringId.GlyphAndText:
                    return "内容".L10N();
                case BarsStringId.GlyphAndTextInText:
                    return "内容和轮廓".L10N();
                case BarsStringId.ImageAndTextStyle:
                    return "默认".L10N();
                case BarsStringId.AllCommands:
                    return "所有项目".L10N();
                case BarsStringId.NamelessCommandCaption:
                    return "未命名项目".L10N();
                case BarsStringId.Cancel:
                    return "取消".L10N();
                case BarsStringId.Close:
                    return "关闭".L10N();
                // The trailing colon is part of the literal. Removing or changing it changes both
                // the text L10N receives and the caption that comes back.
                case BarsStringId.LocalizationSelectCategoryLabel:
                    return "分类:".L10N();
                case BarsStringId.LocalizationSelectCommandLabel:
                    return "命令:".L10N();
                case BarsStringId.LocalizationCommandDescLabel:
                    return "描述".L10N();
                case BarsStringId.LocalizationAllCommandsString:
                    return "命令".L10N();
                case BarsStringId.LocalizationOptionsString:
                    return "选项".L10N();
                case BarsStringId.LocalizationToolbarsString:
                    return "工具栏".L10N();
                // Customization and CustomizationDialog share a literal, as do EditDeleteButton
                // and EditorRemoveButton, and EditorAddStandardItem and EditorCustomizeCommand. A
                // wording change meant to apply to a whole pair has to be made in both cases.
                case BarsStringId.Customization:
                    return "定制".L10N();
                case BarsStringId.CustomizationDialog:
                    return "定制".L10N();
                case BarsStringId.EditPosition:
                    return "位置:".L10N();
                case BarsStringId.EditStartItemGroup:
                    return "开始一个分组".L10N();
                case BarsStringId.EditDeleteButton:
                    return "删除".L10N();
                case BarsStringId.GlyphAndTextStyle:
                    return "显示模式:".L10N();
                case BarsStringId.InTextBorderPosition:
                    return "轮廓位置:".L10N();
                case BarsStringId.InTextBorderThickness:
                    return "轮廓大小:".L10N();
                case BarsStringId.EditItemCaption:
                    return "标题:".L10N();
                case BarsStringId.EditResetButton:
                    return "复位".L10N();
                case BarsStringId.EditVisibleButton:
                    return "可见".L10N();
                case BarsStringId.EditorRemoveButton:
                    return "删除".L10N();
                case BarsStringId.InDockPanel_DockBottom:
                    return "底部".L10N();
                case BarsStringId.InDockPanel_DockLeft:
                    return "左".L10N();
                case BarsStringId.InDockPanel_DockRight:
                    return "右".L10N();
                case BarsStringId.InDockPanel_DockTop:
                    return "顶部".L10N();
                case BarsStringId.MenuShowAll:
                    return "显示所有".L10N();
                case BarsStringId.RibbonLocationAutomatic:
                    return "默认".L10N();
                case BarsStringId.RibbonLocationBottom:
                    return "大".L10N();
                case BarsStringId.RibbonLocationTop:
                    return "小".L10N();
                case BarsStringId.EditorAddStandardItem:
                    return "自定义...".L10N();
                case BarsStringId.EditorNewButton:
                    return "新建".L10N();
                case BarsStringId.EditorOkButton:
                    return "确定".L10N();
                case BarsStringId.CustomizationIconPage:
                    return "图标".L10N();
                case BarsStringId.CustomizationLargeMenuIcons:
                    return "菜单使用大图标".L10N();
                case BarsStringId.CustomizationLargeToolbarIcons:
                    return "工具栏使用大图标".L10N();
                case BarsStringId.CustomizationOptionsPage:
                    return "屏幕提示".L10N();
                case BarsStringId.CustomizationShowScreenTips:
                    return "在工具栏上显示屏幕提示".L10N();
                case BarsStringId.CustomizationShowShortcutKeys:
                    return "在工具栏上显示快捷键".L10N();
                case BarsStringId.RenameButton:
                    return "重命名".L10N();
                case BarsStringId.EditorToolbarCaptionLabel:
                    return "工具栏名称:".L10N();
                case BarsStringId.EditorCustomizeCommand:
                    return "自定义...".L10N();
                case BarsStringId.EditorToolbarTitleEditor:
                    return "工具栏标题编辑器".L10N();
                case BarsStringId.LocalizationShowInLabel:
                    return "工具栏:".L10N();
                // Any id not listed above, including an integer cast to BarsStringId that names no
                // member, is passed back to the base implementation. Removing a case therefore
                // makes that id use whatever the base class returns, rather than leaving it empty.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
