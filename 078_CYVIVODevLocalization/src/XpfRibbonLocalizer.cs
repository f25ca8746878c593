/*
 * Supplies Chinese display text for the DevExpress WPF ribbon's customization dialog and ribbon
 * context menus by overriding the ribbon localizer's lookup. Each lookup runs through a single
 * switch on the string id: a handled id yields a Chinese literal passed through the L10N
 * extension, and any other id goes to the base localizer. The class keeps no state, so every call
 * depends only on the id it is given.
 */
using System;
using DevExpress.Xpf.Ribbon;
using WpfRibbonStringId = DevExpress.Xpf.Ribbon.RibbonControlStringId;

namespace CYVIVO.Dev.Localization
{
	/// <summary>
	/// Inherits the DevExpress ribbon localizer so that only the ids listed in the override change.
	/// Every other ribbon string keeps the base class's text.
	/// </summary>
	public class XpfRibbonLocalizer : RibbonControlLocalizer
	{
		/// <summary>
		/// Returns the L10N result of the matching literal for a handled id, or the base class's
		/// string otherwise. For example, RibbonCustomizationDialog_OkButtonContent gives the L10N
		/// result of "确定".
		/// </summary>
		public override string GetLocalizedString(WpfRibbonStringId id)
		{
			// The cases are not in enum order, so a newly handled id can go anywhere in the
			// switch. Each id may appear in only one case, because C# rejects duplicate case
			// labels at compile time.
			switch (id)
			{
				case WpfRibbonStringId.RibbonCustomizationDialog_PageAddButtonContent:
					return "添加>>".L10N();
				// This literal is also returned for RibbonCustomizationDialog_PageNewTabGroup
				// further down. Editing one case leaves the other unchanged.
				case WpfRibbonStringId.RibbonCustomizationDialog_PageAddGroupButtonContent:
					return "添加新组".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageAddPageButtonContent:
					return "添加新页".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageCommandsTreeListAllCommands:
					return "所有项".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageCommandsTreeListAllTabs:
					return "所有标签".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_OkButtonContent:
					return "确定".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageCommandsTreeListContextTabs:
					return "工具按钮组".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageContentWrapperCaption:
					return "选择命令从：".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_CancelButtonContent:
					return "取消".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageCustomCategoryNameCaption:
					return "自定义:".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageCustomizeRibbonUICaption:
					return "Ribbon自定义窗体".L10N();
				// RibbonItem_CustomizationMenuHeader returns the same literal further down. Keep
				// both in step if the two captions should stay identical.
				case WpfRibbonStringId.RibbonCustomizationDialog_PageCustomTabNameDefaultValue:
					return "自定义Ribbon".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageNewButtonContent:
					return "新建".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageExportImportButtonDownContent:
					return "导入自定义文件".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageExportImportButtonUpContent:
					return "导出自定义文件".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageExportImportCaption:
					return "导出/导入".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageGroupItemTextWhenCustomized:
					return "(自定义)".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageGroupItemTextWhenNameIsEmpty:
					return "未命名项".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageMainContexTabsCaption:
					return "主标签".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageMoveDownButtonContent:
					return "下移".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageMoveUpButtonContent:
					return "上移".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageNewTab:
					return "新页".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageNewTabGroup:
					return "添加新组".L10N();
				// The arrow markers are part of the literal, so they reach the button as literal
				// text and go through L10N as well.
				case WpfRibbonStringId.RibbonCustomizationDialog_PageRemoveButtonContent:
					return "<<移除".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageRemoveItemToolTip:
					return "移除".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageRenameItemToolTip:
					return "重命名".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageResetAllConfirmationError:
					return "删除所有Ribbon和自定义快捷菜单？".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageResetAllItemsButtonInGroup:
					return "重置所有".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageResetButtonContent:
					return "重置".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageResetButtonToolTip:
					return "只重置选中Ribbon页".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageResetSeparatorName:
					return "分离器".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageShowRenameDialogToolTip:
					return "显示页面".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageShowSelectCaptionToolTip:
					return "设置元素名称".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageTextForCommandWithNullLabelContent:
					return "元素名称:".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageToolsContextTabsCaption:
					return "工具标签".L10N();
				case WpfRibbonStringId.RibbonItem_AddItemToToolBarMenuItemHeader:
					return "添加到工具栏".L10N();
				case WpfRibbonStringId.RibbonItem_CustomizationMenuHeader:
					return "自定义Ribbon".L10N();
				case WpfRibbonStringId.RibbonItem_MinimizeToolBarMenuItemHeader:
					return "最小化工具栏".L10N();
				case WpfRibbonStringId.RibbonItem_RemoveItemFromToolBarMenuItemHeader:
					return "从工具栏中移除".L10N();
				case WpfRibbonStringId.RibbonItem_ShowToolBarAboveMenuItemHeader:
					return "在上方显示快捷工具栏".L10N();
				case WpfRibbonStringId.RibbonItem_ShowToolBarBelowMenuItemHeader:
					return "在下方显示快速工具栏".L10N();
				// These six ids cover the spacing choice between mouse and touch layouts. Each
				// option has a short label id and a separate description id, and each needs its
				// own case.
				case WpfRibbonStringId.RibbonCustomizationDialog_PageSpaceBetweenCommandsHeader:
					return "优化命令之间的间距".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageSpaceBetweenCommandsDescriptionMouse:
					return "鼠标".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageSpaceBetweenCommandsDescriptionMouseText:
					return "标准功能区和命令。为与鼠标一起使用而优化。".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageSpaceBetweenCommandsDescriptionTouch:
					return "触摸".L10N();
				case WpfRibbonStringId.RibbonCustomizationDialog_PageSpaceBetweenCommandsDescriptionTouchText:
					return "命令之间更多的空间。优化使用的触摸。".L10N();
				// The ids from here to the default case come from both the dialog and the ribbon
				// item menus. Their grouping in the source has no effect on which text is
				// returned.
				case WpfRibbonStringId.RibbonCustomizationDialog_PageDefaultCategoryName:
					return "默认类别".L10N();
				case WpfRibbonStringId.RibbonItem_AutoHideToolBarMenuItemHeader:
					return "自动隐藏功能区".L10N();
				case WpfRibbonStringId.RibbonItem_MinimizeMenuItemHeader:
					return "最小化模式".L10N();
				case WpfRibbonStringId.RibbonItem_RestoreMenuItemHeader:
					return "正常模式".L10N();
				// Any id not matched above goes to RibbonControlLocalizer. An id added to the enum
				// later, or one left out here, therefore shows the base class's default text.
				default:
					return base.GetLocalizedString(id);
			}
		}
	}
}
