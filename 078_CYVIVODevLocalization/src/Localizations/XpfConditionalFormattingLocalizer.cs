/*
 * Supplies Chinese text for the DevExpress WPF conditional formatting UI by overriding
 * ConditionalFormattingLocalizer.GetLocalizedString. This covers rule type names and menu entries,
 * editor labels, preset color scales, data bars and icon sets, and expression validation messages.
 * The library asks for a ConditionalFormattingStringId. A listed id gets a fixed literal run
 * through the L10N extension, and any other id is answered by the base class. Many different ids
 * share the same literal, but each case keeps its own copy, so changing the wording of one entry
 * never changes another.
 */
using System;
using CYVIVO.Dev.Localization;

namespace CYVIVO.Dev.Localization.Localizations
{
    using DevExpress.Xpf.Core.ConditionalFormatting;
    using System.Windows;

    /// <summary>
    /// Holds no fields. Each result depends only on the requested id and on what L10N returns for
    /// its literal.
    /// </summary>
    public class XpfConditionalFormattingLocalizer : ConditionalFormattingLocalizer
    {
        /// <summary>
        /// Single switch that returns on the first matching case. C# forbids repeating a case
        /// label, so an id can be given only one literal here, and adding an id that already has a
        /// case will not compile.
        /// </summary>
        public override string GetLocalizedString(ConditionalFormattingStringId id)
        {
            switch (id)
            {
                // AboveAverage, AboveAverageDescription and Rule_HighlightItem_AboveAverage pass
                // the same literal to L10N. Their captions stay identical only while all three
                // cases are edited together.
                case ConditionalFormattingStringId.AboveAverage:
                    return "高于平均值".L10N();
                case ConditionalFormattingStringId.AboveAverageDescription:
                    return "高于平均值".L10N();
                case ConditionalFormattingStringId.And:
                    return "与".L10N();
                case ConditionalFormattingStringId.AndConnector:
                    return "和".L10N();
                case ConditionalFormattingStringId.Between:
                    return "之间".L10N();
                // None of the DescriptionFormat literals in this switch contains a {n}
                // placeholder. If one is passed to string.Format, the supplied values are ignored
                // and the literal comes back unchanged. Adding a placeholder to one of them
                // changes that behaviour for that id only.
                case ConditionalFormattingStringId.BetweenDescriptionFormat:
                    return "与".L10N();
                case ConditionalFormattingStringId.BetweenOrEqualDescriptionFormat:
                    return "与".L10N();
                case ConditionalFormattingStringId.ControlFormatAllRulesFormat:
                    return "符合以下条件的单元格设置格式：".L10N();
                // The {0} placeholder must keep ASCII braces even though the surrounding brackets
                // are full-width. Full-width braces would be plain text to string.Format, so the
                // offending character would never be inserted.
                case ConditionalFormattingStringId.CriteriaInvalidSymbol:
                    return "指定的表达式包含无效符号 （字符 {0}）。".L10N();
                case ConditionalFormattingStringId.CriteriaInvalidValue:
                    return "指定的表达式是无效的。".L10N();
                case ConditionalFormattingStringId.CriteriaValidationTitle:
                    return "错误".L10N();
                case ConditionalFormattingStringId.CustomCondition:
                    return "自定义条件".L10N();
                case ConditionalFormattingStringId.CustomConditionDialogCaption:
                    return "自定义条件编辑器".L10N();
                case ConditionalFormattingStringId.DateOccurringDescriptionFormat:
                    return "与".L10N();
                // The DateOccurring entries label relative date ranges for a date rule, each as
                // its own literal. The digit 7 here is plain text, not a placeholder, so it needs
                // no escaping.
                case ConditionalFormattingStringId.DateOccurringLast7Days:
                    return "在过去的 7 天".L10N();
                case ConditionalFormattingStringId.DateOccurringLastMonth:
                    return "上个月".L10N();
                case ConditionalFormattingStringId.DateOccurringNextMonth:
                    return "下个月".L10N();
                case ConditionalFormattingStringId.DateOccurringNextWeek:
                    return "下个星期".L10N();
                case ConditionalFormattingStringId.DateOccurringThisMonth:
                    return "这个月".L10N();
                case ConditionalFormattingStringId.DateOccurringThisWeek:
                    return "这一周".L10N();
                case ConditionalFormattingStringId.DateOccurringToday:
                    return "今天".L10N();
                case ConditionalFormattingStringId.DateOccurringTomorrow:
                    return "明天".L10N();
                case ConditionalFormattingStringId.DateOccurringYesterday:
                    return "昨天".L10N();
                case ConditionalFormattingStringId.DateOccuringLabel:
                    return "发生日期".L10N();
                case ConditionalFormattingStringId.DateRangeDescriptionFormat:
                    return "与".L10N();
                case ConditionalFormattingStringId.EqualDescriptionFormat:
                    return "等于".L10N();
                case ConditionalFormattingStringId.FunctionFormatEmptyDescription:
                    return "与".L10N();
                case ConditionalFormattingStringId.GreaterDescriptionFormat:
                    return "大于".L10N();
                case ConditionalFormattingStringId.GreaterOrEqualDescriptionFormat:
                    return "与".L10N();
                case ConditionalFormattingStringId.LessDescriptionFormat:
                    return "小于".L10N();
                // Highlight and top/bottom rule labels reuse words found elsewhere in this switch.
                // For example, "大于" is returned for GreaterDescriptionFormat, RuleGreaterThan and
                // RuleGreaterThanFormFromLabel, and each of these must be kept in step by hand.
                case ConditionalFormattingStringId.Rule_HighlightItem_AboveAverage:
                    return "高于平均值".L10N();
                case ConditionalFormattingStringId.Rule_LabelNameColumn:
                    return "列".L10N();
                case ConditionalFormattingStringId.Rule_LabelNameFormat:
                    return "应用".L10N();
                case ConditionalFormattingStringId.Rule_TopItem_BelowAverage:
                    return "低于平均值".L10N();
                case ConditionalFormattingStringId.RuleBetweenFormFromLabel:
                    return "之间".L10N();
                case ConditionalFormattingStringId.RuleBottomItemsRankLabel_Bottom:
                    return "底部".L10N();
                case ConditionalFormattingStringId.RuleClearFormatFilterType:
                    return "清除".L10N();
                case ConditionalFormattingStringId.RuleCustomFunctionType:
                    return "自定义".L10N();
                // The data bar appearance, border, fill and negative-fill labels are separate ids.
                // RuleDatabarFillColor and RuleFillLegendItem both return "填充".
                case ConditionalFormattingStringId.RuleDatabarAppearance:
                    return "边框".L10N();
                case ConditionalFormattingStringId.RuleDatabarBorderColor:
                    return "颜色".L10N();
                case ConditionalFormattingStringId.RuleDatabarFillColor:
                    return "填充".L10N();
                case ConditionalFormattingStringId.RuleDatabarNegativeFillColor:
                    return "负栏外观：".L10N();
                case ConditionalFormattingStringId.RuleDateOccurringFilterType:
                    return "日期".L10N();
                case ConditionalFormattingStringId.RuleDirectionColumnItemLabel_Descending:
                    return "向下".L10N();
                case ConditionalFormattingStringId.RuleEqualToFormFromLabel:
                    return "等于".L10N();
                case ConditionalFormattingStringId.RuleExpressionType:
                    return "表达式".L10N();
                case ConditionalFormattingStringId.RuleFieldNameType:
                    return "字段名".L10N();
                case ConditionalFormattingStringId.RuleFillLegendItem:
                    return "填充".L10N();
                case ConditionalFormattingStringId.RuleGlyphFormatListElementAll:
                    return "(全部)".L10N();
                case ConditionalFormattingStringId.RuleGreaterThan:
                    return "大于".L10N();
                case ConditionalFormattingStringId.RuleGroupFormat:
                    return "格式".L10N();
                // The icon format font labels carry an ASCII colon inside the literal, while
                // Strikethrough and Underline do not. The colon is part of what L10N receives for
                // each id.
                case ConditionalFormattingStringId.RuleIconFormatForeground:
                    return "颜色:".L10N();
                case ConditionalFormattingStringId.RuleIconFormatFont:
                    return "字体:".L10N();
                case ConditionalFormattingStringId.RuleIconFormatSize:
                    return "字号:".L10N();
                case ConditionalFormattingStringId.RuleIconFormatStrikethrough:
                    return "删除线".L10N();
                case ConditionalFormattingStringId.RuleIconFormatUnderline:
                    return "下划线".L10N();
                case ConditionalFormattingStringId.RuleGreaterThanFormFromLabel:
                    return "大于".L10N();
                case ConditionalFormattingStringId.RuleIconSetsFormatFilterType:
                    return "图标集".L10N();
                case ConditionalFormattingStringId.RuleLessThanFormFromLabel:
                    return "小于".L10N();
                // RuleNumberFormatTypeNumber and RuleNumberType return the same literal, and
                // RuleSelectorItemLabel_BottomItems repeats RuleBottomItemsRankLabel_Bottom.
                // Changing one member of a pair leaves its partner as it is.
                case ConditionalFormattingStringId.RuleMaximThresholdType:
                    return "最大".L10N();
                case ConditionalFormattingStringId.RuleMinimalThresholdType:
                    return "最小值".L10N();
                case ConditionalFormattingStringId.RuleNumberFormatTypeNumber:
                    return "数字".L10N();
                case ConditionalFormattingStringId.RuleNumberType:
                    return "数字".L10N();
                case ConditionalFormattingStringId.RulePercentFormatTypePercentage:
                    return "百分比".L10N();
                case ConditionalFormattingStringId.RulePreviewLabel:
                    return "预览:".L10N();
                case ConditionalFormattingStringId.RuleScopeAllTypes:
                    return "全部".L10N();
                case ConditionalFormattingStringId.RuleSelectorItemLabel_BottomItems:
                    return "底部".L10N();
                case ConditionalFormattingStringId.RuleSelectorItemLabel_BottomValues:
                    return "只有顶部或底部排列值设置格式".L10N();
                // A literal % needs no escaping in .NET composite format strings, where only { and
                // } have to be doubled. This entry, "与 %" and "底部 10%......" therefore show the
                // percent sign as written, even if they are formatted.
                case ConditionalFormattingStringId.RuleSelectorItemLabel_ColumnValuePercent:
                    return "列的单元格的值 %".L10N();
                case ConditionalFormattingStringId.RuleSelectorItemLabel_DirectionAscending:
                    return "向上".L10N();
                case ConditionalFormattingStringId.RuleSelectorItemLabel_FormatBasedOnValue:
                    return "值:".L10N();
                // A full-sentence description returned as one literal. It contains no
                // placeholders, so the surrounding UI receives it exactly as L10N returns it.
                case ConditionalFormattingStringId.AssociatedTypes_ColorScale:
                    return "应用一种颜色渐变此列中的单元格。颜色指示在每个单元格处于上述范围之内。".L10N();
                // The RuleResources entries name preset color scales, data bar fills and cell
                // styles. Their literals are display names only, and changing them does not alter
                // which colors or styles a preset applies.
                case ConditionalFormattingStringId.RuleResources_ColorScale_GreenWhite:
                    return "绿色-白色颜色比例".L10N();
                case ConditionalFormattingStringId.RuleResources_ColorScale_RedWhiteBlue:
                    return "红-白-蓝颜色比例".L10N();
                case ConditionalFormattingStringId.RuleResources_ColorScale_RedWhite:
                    return "红-白颜色比例".L10N();
                case ConditionalFormattingStringId.RuleResources_DataBar_GradientFill:
                    return "渐变填充".L10N();
                case ConditionalFormattingStringId.RuleResources_DataBar_GreenGradient_Name:
                    return "绿色数据栏渐变".L10N();
                case ConditionalFormattingStringId.RuleResources_DataBar_SolidFill:
                    return "实心填充".L10N();
                case ConditionalFormattingStringId.RuleResources_Database_GreenText:
                    return "绿色文本".L10N();
                case ConditionalFormattingStringId.RuleResources_Database_ItatlicText:
                    return "斜体文本".L10N();
                case ConditionalFormattingStringId.RuleResources_Database_LightGreenFill:
                    return "淡绿色填充".L10N();
                case ConditionalFormattingStringId.RuleResources_Database_LightRedFill:
                    return "浅色红色填充".L10N();
                case ConditionalFormattingStringId.RuleResources_Database_RedText:
                    return "红色文本".L10N();
                // The icon set preset names begin with a count written as a digit, such as 3 or 5,
                // followed by a space. Both are plain text and pass to L10N unchanged.
                case ConditionalFormattingStringId.RuleResources_Gleep_3Arrows:
                    return "三向箭头 (彩色)".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_5Boxes:
                    return "5 盒".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Directional:
                    return "定向".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Indicators:
                    return "指数".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_RatingColors_Arrows4:
                    return "箭头 (彩色)".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_RatingColors_GrayArrows:
                    return "箭头 （灰色）".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_RatingColors_PN:
                    return "正/负".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_RatingColors_Triangles:
                    return "三角形".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_RatingColors_Years5:
                    return "5 个季度".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_RedToBlack:
                    return "红到黑".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Shapes:
                    return "形状".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Sign_3Flags:
                    return "3 标志".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Sign_3Stars:
                    return "3 星".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Sign_3SymbolsCircled:
                    return "3 符号 （圆圈）".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Sign_4TrafficLights:
                    return "4 交通灯".L10N();
                case ConditionalFormattingStringId.RuleResources_Gleep_Sign_3Triangles:
                    return "3 三角形".L10N();
                case ConditionalFormattingStringId.RuleResources_ServerFormat_RangeOfCellsFormat:
                    return "与".L10N();
                case ConditionalFormattingStringId.RuleResources_ServerFormat_ToFormat:
                    return "其中包含的文本".L10N();
                case ConditionalFormattingStringId.RuleTextInFormTextLabel:
                    return "与".L10N();
                case ConditionalFormattingStringId.RuleTextInMiddleLabel_And:
                    return "与".L10N();
                // RuleTextInFormTextLabel and RuleTextInMiddleLabel_And return "与", and
                // RuleTextInMiddleLabel_And_Second adds a trailing percent sign. The two And
                // labels therefore differ only by that suffix.
                case ConditionalFormattingStringId.RuleTextInMiddleLabel_And_Second:
                    return "与 %".L10N();
                case ConditionalFormattingStringId.RuleTitle:
                    return "独特".L10N();
                case ConditionalFormattingStringId.RuleTreeViewRoot:
                    return "条件格式".L10N();
                case ConditionalFormattingStringId.RuleType_ColorScale:
                    return "颜色刻度".L10N();
                case ConditionalFormattingStringId.RuleType_DataBars:
                    return "数据栏".L10N();
                // The RuleType_ entries label rule menu items. Most of them end in a run of dots
                // that belongs to the literal itself, so the dots are part of the text L10N
                // receives.
                case ConditionalFormattingStringId.RuleType_HighlighItems:
                    return "突出显示单元格规则".L10N();
                case ConditionalFormattingStringId.RuleType_HighlightItem_Between:
                    return "之间...".L10N();
                case ConditionalFormattingStringId.RuleType_HighlightItem_Custom:
                    return "自定义条件......".L10N();
                case ConditionalFormattingStringId.RuleType_HighlightItem_Equal:
                    return "等于......".L10N();
                case ConditionalFormattingStringId.RuleType_HighlightItem_GreaterThan:
                    return "大于......".L10N();
                case ConditionalFormattingStringId.RuleType_HighlightItem_IncludeText:
                    return "文本包含......".L10N();
                case ConditionalFormattingStringId.RuleType_IconSets:
                    return "图标集".L10N();
                case ConditionalFormattingStringId.RuleType_TopItem_AboveAverage:
                    return "高于平均水平......".L10N();
                case ConditionalFormattingStringId.RuleType_TopItem_BelowAverage:
                    return "低于平均水平......".L10N();
                // The 10% in the Top and Bottom entries is fixed text. This method never reads a
                // configured percentage or count.
                case ConditionalFormattingStringId.RuleType_TopItem_Bottom:
                    return "底部 10%......".L10N();
                case ConditionalFormattingStringId.RuleType_TopItem_Top:
                    return "最高的 10%......".L10N();
                // Every id not matched above, such as an integer cast to the enum that names no
                // member, goes to ConditionalFormattingLocalizer's own lookup. Deleting a case
                // hands that id back to the base text.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
