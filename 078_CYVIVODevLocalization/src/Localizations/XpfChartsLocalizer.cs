/*
 * Provides Chinese text for the DevExpress WPF chart control: element names, tooltip and value
 * labels, and error messages. It does this by overriding ChartLocalizer.GetLocalizedString. A
 * ChartStringId that has a case gets a fixed literal passed through L10N, and every other id is
 * answered by the base class. Some literals are message templates whose {0} or {1} placeholders
 * are returned unfilled, so filling them is left to the caller.
 */
using System;
using CYVIVO.Dev.Localization;

namespace CYVIVO.Dev.Localization.Localizations
{
    using DevExpress.Xpf.Charts.Localization;

    /// <summary>
    /// Stateless subclass. Every answer comes from the single override below.
    /// </summary>
    public class XpfChartsLocalizer : ChartLocalizer
    {
        /// <summary>
        /// Each case returns directly, so the first matching id ends the lookup. Because C# rejects
        /// duplicate case labels, each chart id maps to one literal, and moving text between ids
        /// means editing two cases.
        /// </summary>
        public override string GetLocalizedString(ChartStringId id)
        {
            switch (id)
            {
                case ChartStringId.Annotation:
                    return "注释 ".L10N();
                case ChartStringId.Argument:
                    return "论证".L10N();
                case ChartStringId.Chart3DControl:
                    return "图表三维控件".L10N();
                case ChartStringId.Chart3DDiagram:
                    return "三维图".L10N();
                case ChartStringId.ChartControl:
                    return "图表控件 ".L10N();
                case ChartStringId.ChartElement:
                    return "图表 ".L10N();
                case ChartStringId.ClosingValue:
                    return "接近值 ".L10N();
                case ChartStringId.CustomLegendItem:
                    return "自定义图例项 ".L10N();
                case ChartStringId.DefaultDisplayText:
                    return "指定显示名称 ".L10N();
                case ChartStringId.ErrorItem:
                    return "误差 ".L10N();
                case ChartStringId.HighValue:
                    return "高值 ".L10N();
                case ChartStringId.LegendName:
                    return "图例名称".L10N();
                case ChartStringId.LowValue:
                    return "低值 ".L10N();
                // The error templates keep composite-format placeholders in place:
                // ErrorImportingHolidaysFile and FileNotFound carry {0}, and PropertyIsntSupported
                // carries {0} and {1}. Edited text must keep the same indices. If such text
                // reaches string.Format with only one argument, an index of {1} throws
                // FormatException, and swapping {0} and {1} swaps the inserted values.
                case ChartStringId.ErrorImportingHolidaysFile:
                    return "从{0}文件导入假日失败".L10N();
                case ChartStringId.InappropriateAxisScaleType:
                    return "指定的{0}参数类型与适当的比例类型不匹配，此轴的比例类型为1 ".L10N();
                case ChartStringId.FileNotFound:
                    return "找不到文件{0}".L10N();
                // The -360 and 360 bounds here are message text only. No angle is checked in this
                // method, so editing the numbers changes the wording and nothing about which
                // angles are accepted.
                case ChartStringId.InvalidLabelAngleRange:
                    return "标签的角度应大于或等于-360且小于或等于360".L10N();
                case ChartStringId.DoubleInitializationPointsCollection:
                    return "系列点集合应该从数据源填充，或者手动填充，但不能同时填充两者 ".L10N();
                case ChartStringId.PropertyIsntSupported:
                    return "{1}类不支持{0}属性 ".L10N();
                case ChartStringId.AutoCreatedSeriesRemovingException:
                    return "无法删除自动创建的序列 ".L10N();
                case ChartStringId.ReplacingSeriesReorderingException:
                    return "重新排序集合中的序列时，自动创建的序列不能替换手动创建的序列，反之亦然。 ".L10N();
                case ChartStringId.AutoCreatedSeriesAssigningExcepten:
                    return "无法分配自动创建的序列 ".L10N();
                case ChartStringId.InvalidLogarithmBaseRange:
                    return "对数底数应大于1 ".L10N();
                case ChartStringId.InfinityPointValue:
                    return "点值不能等于无穷大".L10N();
                case ChartStringId.SeriesTemplateNotApplicable:
                    return "不能同时指定SerieSemplate和SerieSitemTemplate属性".L10N();
                case ChartStringId.OpenValue:
                    return "打开值".L10N();
                case ChartStringId.PercentValueTooltip:
                    return "选择一个占位符以查看预览".L10N();
                case ChartStringId.PointRangeValue:
                    return "百分比值 ".L10N();
                case ChartStringId.PointToolTip:
                    return "提示点".L10N();
                case ChartStringId.SeriesName:
                    return "系列名称 ".L10N();
                case ChartStringId.SeriesPoint:
                    return "系列群 ".L10N();
                case ChartStringId.Title:
                    return "书名".L10N();
                case ChartStringId.Value_1:
                    return "值1".L10N();
                case ChartStringId.Value_2:
                    return "值2 ".L10N();
                case ChartStringId.ValueDurationDay:
                    return "值持续时间（天） ".L10N();
                case ChartStringId.ValueDurationHour:
                    return "值持续时间（小时）".L10N();
                case ChartStringId.ValueDurationMillisecond:
                    return "值持续时间（毫秒）".L10N();
                case ChartStringId.ValueDurationMinute:
                    return "值持续时间（分钟） ".L10N();
                case ChartStringId.ValueDurationPointToolTip:
                    return "价值持续时间".L10N();
                case ChartStringId.ValueDurationSecond:
                    return "值持续时间（秒）".L10N();
                case ChartStringId.ValueTooltip:
                    return "值 ".L10N();
                case ChartStringId.Weight:
                    return "重量 ".L10N();
                // Ids without a case, including undefined enum values, are handed to
                // ChartLocalizer's own lookup. Deleting a case makes that id use the base text.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
