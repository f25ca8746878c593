/*
 * Supplies Chinese captions for the DevExpress WPF grid. GetLocalizedString takes one
 * GridControlStringId at a time and picks a fixed Chinese literal for it. It passes that literal
 * through the L10N() extension and returns the result. Ids without a case here get whatever the
 * base GridControlLocalizer returns. The class holds no state, so each call depends only on its id
 * and calls can come in any order. Many literals are composite-format templates whose {n}
 * placeholders are filled in elsewhere, so their indices and format specifiers matter as much as
 * the wording.
 */
using System;
using DevExpress.Xpf.Grid;
namespace CYVIVO.Dev.Localization.Localizations
{
    /// <summary>
    /// Derives from GridControlLocalizer and overrides only GetLocalizedString, so every other
    /// member behaves as the base type defines it.
    /// </summary>
    public class XpfGridControlLocalizer : GridControlLocalizer
    {
        /// <summary>
        /// The result for a listed id is its literal run through L10N(). The base fallback in the
        /// default branch is returned without that call, so L10N() touches only the strings written
        /// in this class.
        /// </summary>
        public override string GetLocalizedString(GridControlStringId id)
        {
            // Case labels must be distinct constants, so adding a second case for an id that is
            // already listed fails to compile. Search for the id before adding a new entry.
            switch (id)
            {
                case GridControlStringId.AddCurrentSelectionToFilterMenuItem:
                    return "添加当前所选内容进行筛选".L10N();
                case GridControlStringId.CustomizationFormHint:
                    return "拖拽一个带区来自定义布局".L10N();
                // This template holds two placeholders, {0} and {1}. Keep both when rewording it.
                // Under composite formatting, an index higher than the number of arguments
                // supplied throws FormatException, and a dropped index simply leaves that value
                // out of the text.
                case GridControlStringId.CellPeerName:
                    return "项：{0}列显示序号{1}".L10N();
                case GridControlStringId.CheckListEditorSelectAll:
                    return "选择".L10N();
                case GridControlStringId.CustomizationFormBands:
                    return "带区".L10N();
                case GridControlStringId.CustomizationFormCaptionEdit:
                    return "自定义".L10N();
                case GridControlStringId.CustomizationFormColumns:
                    return "列".L10N();
                case GridControlStringId.CustomizationFormDefaultCaption:
                    return "列选择".L10N();
                case GridControlStringId.CustomizationFormDefaultFormat:
                    return "{0}:列选择器".L10N();
                case GridControlStringId.CustomizationFormHintText:
                    return "拖动列标题到此处用于自定义布局".L10N();
                // NewItemRowText and NewItemRowText_AC, further down, are separate ids with
                // separate literals. Changing one does not change the other.
                case GridControlStringId.NewItemRowText:
                    return "空".L10N();
                case GridControlStringId.NextWeekGroupInterval:
                    return "下个星期".L10N();
                case GridControlStringId.ThisMonthGroupInterval:
                    return "这个月".L10N();
                case GridControlStringId.ThisWeekGroupInterval:
                    return "这一周".L10N();
                case GridControlStringId.TodayGroupInterval:
                    return "今天".L10N();
                case GridControlStringId.TomorrowGroupInterval:
                    return "明天".L10N();
                case GridControlStringId.YesterdayGroupInterval:
                    return "昨天".L10N();
                case GridControlStringId.NewItemRowText_AC:
                    return "添加行".L10N();
                case GridControlStringId.RowDragging_CantDrop:
                    return "不能拖放在这里".L10N();
                // The only placeholder is {0}, so any new wording must keep exactly that index.
                case GridControlStringId.RowDragging_CantDropMultipleRows:
                    return "拖动{0}行".L10N();
                case GridControlStringId.RowDragging_DragOneRowWord:
                    return "拖动一行：".L10N();
                case GridControlStringId.RowDragging_DropAfterRow:
                    return "在行后插入行：".L10N();
                case GridControlStringId.RowDragging_DropBeforeRow:
                    return "在行前插入行：".L10N();
                case GridControlStringId.RowDragging_DropIntoDetail:
                    return "移到子集合：".L10N();
                case GridControlStringId.RowDragging_DropIntoRow:
                    return "移动分组：".L10N();
                case GridControlStringId.RowDragging_OneRowWord:
                    return "行".L10N();
                // Chinese word order puts {1} ahead of {0}. Composite formatting fills
                // placeholders by index, not by position. For example, string.Format on this text
                // with arguments (5, "Price") gives "Price的平均值为5". Swapping the two indices would
                // swap the values in the output.
                case GridControlStringId.Automatic_Average:
                    return "{1}的平均值为{0}".L10N();
                case GridControlStringId.Automatic_Count:
                    return "计数={0}".L10N();
                case GridControlStringId.Automatic_Max:
                    return "{1}的最大值为{0}".L10N();
                case GridControlStringId.Automatic_Min:
                    return "{1}的最小值为{0}".L10N();
                case GridControlStringId.Automatic_Sum:
                    return "{1}的总计为{0}".L10N();
                // The format {0:0.##} keeps at least one integer digit and at most two decimals.
                // So 3.14159 shows as 3.14, 2 as 2, and 0 as 0. Max and Min below have no format
                // specifier and show the value's default text.
                case GridControlStringId.GroupFooterCaption_Average:
                    return "平均值={0:0.##}".L10N();
                case GridControlStringId.GroupFooterCaption_CaptionANDCount:
                    return "计数={0}".L10N();
                case GridControlStringId.GroupFooterCaption_Max:
                    return "最大={0}".L10N();
                case GridControlStringId.GroupFooterCaption_Min:
                    return "最小={0}".L10N();
                case GridControlStringId.GroupFooterCaption_Sum:
                    return "总计={0:0.##}".L10N();
                // The #.## format behaves differently from 0.## above. With it, 0.5 formats as .5
                // and 0 formats as an empty string, because # prints nothing where there is no
                // significant digit. A value of 3.14159 still becomes 3.14.
                case GridControlStringId.Automatic_Average_TEXT:
                    return "{1}的平均值是{0:#.##}".L10N();
                case GridControlStringId.Automatic_Count_TEXT:
                    return "计数={0}".L10N();
                case GridControlStringId.Automatic_Max_TEXT:
                    return "{1}的最大值是{0}".L10N();
                case GridControlStringId.Automatic_Min_TEXT:
                    return "{1}的最小值是{0}".L10N();
                case GridControlStringId.Automatic_Sum_TEXT:
                    return "{1}的和是{0:#.##}".L10N();
                // The FixedFormat_*_TEXT group repeats the Automatic_*_TEXT templates case for
                // case, but as separate literals. Editing one group leaves the other unchanged, so
                // edit both to keep the texts matched.
                case GridControlStringId.FixedFormat_Average_TEXT:
                    return "{1}的平均值是{0:#.##}".L10N();
                case GridControlStringId.FixedFormat_Count_TEXT:
                    return "计数={0}".L10N();
                case GridControlStringId.FixedFormat_Max_TEXT:
                    return "{1}的最大值是{0}".L10N();
                case GridControlStringId.FixedFormat_Min_TEXT:
                    return "{1}的最小值是{0}".L10N();
                case GridControlStringId.FixedFormat_Sum_TEXT:
                    return "{1}的和是{0:#.##}".L10N();
                // The footer bar variants show only the value, with no column name. They apply the
                // same #.## rule to Average and Sum, so a zero average or sum appears as just the
                // label and "=".
                case GridControlStringId.FooterBarFormat_Average_TEXT:
                    return "平均值={0:#.##}".L10N();
                case GridControlStringId.FooterBarFormat_Count_TEXT:
                    return "计数={0}".L10N();
                case GridControlStringId.FooterBarFormat_Max_TEXT:
                    return "最大值={0}".L10N();
                case GridControlStringId.FooterBarFormat_Min_TEXT:
                    return "最小值={0}".L10N();
                case GridControlStringId.FooterBarFormat_Sum_TEXT:
                    return "和={0:#.##}".L10N();
                case GridControlStringId.AlertEditorClose:
                    return "取消".L10N();
                case GridControlStringId.AlertEditorUpdate:
                    return "更新".L10N();
                case GridControlStringId.AlertWindow_Warning:
                    return "警告".L10N();
                // The full-width parentheses around {0} are ordinary characters and need no
                // escaping. In these templates only a literal { or } would have to be doubled to
                // avoid a FormatException.
                case GridControlStringId.AsyncLoadErrorMessageFormat:
                    return "在请求服务时发生错误（{0}）".L10N();
                case GridControlStringId.ErrorWindowTitle:
                    return "错误".L10N();
                case GridControlStringId.CheckListEditorSelectSearch:
                    return "搜索".L10N();
                case GridControlStringId.DateFilterAllControlContent:
                    return "全部".L10N();
                case GridControlStringId.DateFilterDays:
                    return "日期".L10N();
                case GridControlStringId.DateFilterMonths:
                    return "月".L10N();
                case GridControlStringId.DateFilterYears:
                    return "年".L10N();
                case GridControlStringId.FilterEditorTitle:
                    return "过滤条件编辑器".L10N();
                case GridControlStringId.FindControlHintTextFormat:
                    return "{0}过滤：".L10N();
                case GridControlStringId.GridGroupPanelText:
                    return "拖动列标题到此处,根据该列分组".L10N();
                // The ASCII colon sits between two closed placeholders, so it is printed as
                // literal text. It is not read as a format specifier for {0}. Putting it inside
                // the braces would change how {0} is formatted.
                case GridControlStringId.GridGroupRowDisplayTextFormat:
                    return "{0}:{1}".L10N();
                case GridControlStringId.GridNewRowText:
                    return "单击此处添加一行".L10N();
                case GridControlStringId.ProgreeWindowCaption:
                    return "更".L10N();
                // Only {0} followed by a colon remains in this template, so any text after the
                // colon has to come from the value itself.
                case GridControlStringId.ProgressWindowDataLoadOperationFormat:
                    return "{0}:".L10N();
                case GridControlStringId.RecordCountSummaryItem:
                    return "分组汇总".L10N();
                case GridControlStringId.InvalidRowErrorMessage:
                    return "您想纠正该值吗?".L10N();
                case GridControlStringId.TemplatedCellEditor_TextEditError:
                    return "无效的值".L10N();
                case GridControlStringId.MenuColumnBestFit:
                    return "最佳匹配".L10N();
                case GridControlStringId.MenuColumnBestFitColumns:
                    return "最佳匹配(所有列)".L10N();
                case GridControlStringId.MenuColumnClearFilter:
                    return "取消过滤".L10N();
                case GridControlStringId.MenuColumnClearSorting:
                    return "清除排序".L10N();
                case GridControlStringId.MenuColumnFilterEditor:
                    return "过滤条件编辑器...".L10N();
                case GridControlStringId.MenuColumnFixedLeft:
                    return "左边".L10N();
                case GridControlStringId.MenuColumnFixedNone:
                    return "无".L10N();
                case GridControlStringId.MenuColumnFixedRight:
                    return "右边".L10N();
                case GridControlStringId.MenuColumnFixedStyle:
                    return "固定格式".L10N();
                case GridControlStringId.MenuColumnGroup:
                    return "按此列分组".L10N();
                // The group-interval entries (day, month, none, smart, year) each return their own
                // literal. Several of them match strings used for the date-filter ids above, but
                // each id is edited on its own.
                case GridControlStringId.MenuColumnGroupInterval:
                    return "分组间隔".L10N();
                case GridControlStringId.MenuColumnGroupIntervalDay:
                    return "天".L10N();
                case GridControlStringId.MenuColumnGroupIntervalMonth:
                    return "月".L10N();
                case GridControlStringId.MenuColumnGroupIntervalNone:
                    return "无".L10N();
                case GridControlStringId.MenuColumnGroupIntervalSmart:
                    return "狭小".L10N();
                case GridControlStringId.MenuColumnGroupIntervalYear:
                    return "年".L10N();
                case GridControlStringId.MenuColumnGroupSummaryEditor:
                    return "分组汇总编辑器...".L10N();
                // Three placeholders appear in the order {1}, {0}, {2}, with {0} wrapped in ASCII
                // single quotes that are printed as literal text. All three indices need to stay
                // when rewording. Dropping {2} hides that value, and adding {3} throws
                // FormatException.
                case GridControlStringId.MenuColumnGroupSummarySortFormat:
                    return "{1}依照'{0}'-{2}".L10N();
                case GridControlStringId.MenuColumnHideColumnBandChooser:
                    return "隐藏‘列/带区’选择器".L10N();
                case GridControlStringId.MenuColumnHideColumnChooser:
                    return "隐藏列选择器".L10N();
                case GridControlStringId.MenuColumnHideGroupPanel:
                    return "隐藏分组面板".L10N();
                case GridControlStringId.MenuColumnHideSearchPanel:
                    return "隐藏查询面板".L10N();
                case GridControlStringId.MenuColumnResetGroupSummarySort:
                    return "取消汇总排序".L10N();
                case GridControlStringId.MenuColumnShowColumnBandChooser:
                    return "显示‘列/带区’选择器".L10N();
                case GridControlStringId.MenuColumnShowColumnChooser:
                    return "显示列选择器".L10N();
                case GridControlStringId.MenuColumnShowGroupPanel:
                    return "显示分组面板".L10N();
                case GridControlStringId.MenuColumnShowSearchPanel:
                    return "显示查询面板".L10N();
                case GridControlStringId.MenuColumnSortAscending:
                    return "升序排列".L10N();
                case GridControlStringId.MenuColumnSortBySummaryAscending:
                    return "升序".L10N();
                case GridControlStringId.MenuColumnSortBySummaryAverage:
                    return "平均值".L10N();
                case GridControlStringId.MenuColumnSortBySummaryCount:
                    return "计数".L10N();
                case GridControlStringId.MenuColumnSortBySummaryDescending:
                    return "降序".L10N();
                case GridControlStringId.MenuColumnSortBySummaryMax:
                    return "最大值".L10N();
                case GridControlStringId.MenuColumnSortBySummaryMin:
                    return "最小值".L10N();
                case GridControlStringId.MenuColumnSortBySummarySum:
                    return "和".L10N();
                case GridControlStringId.MenuColumnSortDescending:
                    return "降序排列".L10N();
                // The sort-by-summary entries work as a set: this one is the submenu title, and
                // the ascending, descending, average, count, max, min and sum ids are its options.
                // Each still maps independently.
                case GridControlStringId.MenuColumnSortBySummary:
                    return "依据汇总排序".L10N();
                case GridControlStringId.MenuColumnUnboundExpressionEditor:
                    return "表达式编辑器...".L10N();
                case GridControlStringId.MenuColumnUnGroup:
                    return "取消分组".L10N();
                case GridControlStringId.MenuFooterAverage:
                    return "平均值".L10N();
                case GridControlStringId.MenuFooterCount:
                    return "计数".L10N();
                case GridControlStringId.MenuFooterCustom:
                    return "自定义".L10N();
                case GridControlStringId.MenuFooterCustomize:
                    return "自定义...".L10N();
                case GridControlStringId.MenuFooterMax:
                    return "最大值".L10N();
                case GridControlStringId.MenuFooterMin:
                    return "最小值".L10N();
                case GridControlStringId.MenuFooterRowCount:
                    return "显示行数".L10N();
                case GridControlStringId.MenuFooterSum:
                    return "和".L10N();
                case GridControlStringId.MenuGroupPanelClearGrouping:
                    return "清除分组".L10N();
                case GridControlStringId.MenuGroupPanelFullCollapse:
                    return "全部折叠".L10N();
                case GridControlStringId.MenuGroupPanelFullExpand:
                    return "全部展开".L10N();
                case GridControlStringId.TextLocation_Bottom:
                    return "底部".L10N();
                case GridControlStringId.TextLocation_None:
                    return "无".L10N();
                case GridControlStringId.TextLocation_Top:
                    return "顶部".L10N();
                case GridControlStringId.VisualColumnsCtrl_DeleteColumnContent:
                    return "删除".L10N();
                case GridControlStringId.VisualColumnsCtrl_EditColumnContent:
                    return "编辑".L10N();
                case GridControlStringId.VisualDataControl_ButtonContent:
                    return "第一个".L10N();
                case GridControlStringId.VisualDataControl_ButtonContent1:
                    return "最后一个".L10N();
                case GridControlStringId.VisualDataControl_ButtonContent2:
                    return "下一页".L10N();
                case GridControlStringId.VisualDataControl_ButtonContent3:
                    return "下一个".L10N();
                case GridControlStringId.VisualDataControl_ButtonContent4:
                    return "上一页".L10N();
                case GridControlStringId.VisualDataControl_ButtonContent5:
                    return "上一页".L10N();
                case GridControlStringId.NullText:
                    return "(非空)".L10N();
                case GridControlStringId.VisualDataControl_Cancel:
                    return "取消".L10N();
                case GridControlStringId.VisualDataControl_LoadInfo:
                    return "加载数据".L10N();
                case GridControlStringId.VisualDataControl_PagerItemHintFormat:
                    return "项".L10N();
                case GridControlStringId.VisualEditor_FooterBottomButtonContent:
                    return "向下".L10N();
                case GridControlStringId.VisualEditor_FooterTopButtonContent:
                    return "向上".L10N();
                case GridControlStringId.VisualEditor_GroupEditorCaption:
                    return "排序和对齐".L10N();
                case GridControlStringId.VisualEditor_GroupHeaderLeftContent:
                    return "左边：".L10N();
                case GridControlStringId.VisualEditor_GroupHeaderRightContent:
                    return "右边：".L10N();
                case GridControlStringId.WhereFormatSortName:
                    return "排序".L10N();
                // This entry is punctuation rather than a caption: an ASCII comma, not the
                // full-width comma used in Chinese prose.
                case GridControlStringId.ListString_Separator:
                    return ",".L10N();
                // The quotes around {0} are ASCII single quotes and are kept as literal text by
                // composite formatting.
                case GridControlStringId.TextHeaders_SortMenuAL_DrawSubItem:
                    return "总数为'{0}'".L10N();
                case GridControlStringId.TextHeaders_SortMenuAL_DrawSubText:
                    return "查看总数".L10N();
                // Every id not matched above falls through to the base localizer's text, returned
                // unchanged. Only ids with a case here are affected by this class.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
