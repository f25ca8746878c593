/*
 * Supplies display text, mostly Chinese, for the WPF report designer's string identifiers by
 * overriding the one lookup method of the DevExpress ReportDesignerLocalizer base class. The
 * override switches on the requested ReportDesignerStringId. For each listed identifier it picks a
 * fixed literal, passes that literal through the L10N string extension and returns whatever L10N
 * yields. Any identifier without a case of its own falls to the base class implementation, so the
 * base text stays in effect for it. Nothing is stored between calls, so each answer is worked out
 * again from the id alone.
 */
using System;
using System.Linq;

//do not change namespace 
namespace CYVIVO.Dev.Localization
{
    /// <summary>
    /// Derives from ReportDesignerLocalizer and overrides only GetLocalizedString, so every other
    /// base member behaves as inherited. The class declares no fields and no constructor, so an
    /// instance needs no setup and carries no state from one call to the next.
    /// </summary>
    public class XpfReportDesignerLocalizer : DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerLocalizer
    {
        /// <summary>
        /// Produces the text for one id in a single pass: the switch picks a literal, that literal
        /// is handed to the L10N extension, and L10N's result is the return value. Nothing is
        /// cached, so L10N runs again on every call, even for an id that is asked for repeatedly.
        /// Example: id AddStyle selects the literal 添加样式 followed by a space, L10N is called with
        /// those five characters, and its result goes back to the caller.
        /// </summary>
        public override string GetLocalizedString(DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId id)
        {
            // Each section is a single return, so no break is written and control never passes
            // from one case into the next. C# rejects two labels with the same constant, so an id
            // can be listed only once, and a second case for an id already listed stops
            // compilation. Dispatch goes by value, so the order of the cases has no effect on
            // which one runs.
            switch (id)
            {
                // The literals for the cases from here through AlignToLeft, and the one for
                // AlignToTheGridD, end in a space that belongs to the string. L10N receives that
                // space unchanged, so adding or trimming it changes the argument L10N sees and
                // whatever text comes back. AddCals, for instance, passes six ideographs plus one
                // space, seven characters in all.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AddCals: return "添加计算字段 ".L10N();
                // This literal and the one returned for
                // FrmFormattingRuleWorksheetTool_AddFormatRule differ only by this trailing space.
                // L10N is therefore called with two different strings for the two ids, and making
                // them identical means editing both cases.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AddFormattingRule: return "添加格式规则 ".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AddParameter: return "添加参数 ".L10N();
                // XtraDesignerAddStyle returns the same four ideographs without the trailing
                // space, so these two ids also reach L10N with distinct arguments.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AddStyle: return "添加样式 ".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AddSubBand: return "添加子带 ".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignBottom: return "对齐底部 ".L10N();
                // AlignBottomD returns a longer phrase than AlignBottom. The same short and long
                // pairing appears for the other Align ids, the CenterBand ids, the HorizSpacing
                // ids and the XtraReportVerticalSpacing ids. Each member of a pair is its own case
                // with its own literal, so changing one leaves its partner untouched.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignBottomD: return "对齐所选控件的底部 ".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignMiddle: return "中间对齐 ".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignMiddleD: return "水平对齐所选控件的中心 ".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToLeft: return "左对齐 ".L10N();
                // The trailing space ends with the AlignToLeft case. From this case on, apart from
                // AlignToTheGridD, each literal ends with its last ideograph, right before the
                // closing quote.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToLeftD: return "左对齐所选控件".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToRight: return "对齐权限".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToRightD: return "右对齐所选控件".L10N();
                // AlignToTheGrid has no trailing space, while its partner AlignToTheGridD does. So
                // within this pair only the longer literal carries the space that the earlier
                // Align cases have.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToTheGrid: return "对齐到网格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToTheGridD: return "将所选控件的位置与网格对齐 ".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToTop: return "对齐顶部".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignToTopD: return "对齐所选控件的顶部".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignTop: return "对齐中心".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.AlignTopD: return "垂直对齐所选控件的中心".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.All: return "所有".L10N();
                // BackColor and ForeColor, further down, return parallel phrases that differ only
                // in the two ideographs naming the background or the foreground colour.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.BackColor: return "设置控件的背景色".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CatalogNodeNewDescription: return "报告库".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CategoryCommands: return "提交".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CategoryLayout: return "置前".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CategoryLayoutD: return "将所选控件置于前面".L10N();
                // CCEditorTitle, like the many ids ending in CollectionEditor further down,
                // returns a literal ending in 集合编辑器. Each title is written out in full in its own
                // case and is not built from a shared suffix, so a wording change to that ending
                // has to be repeated in every such case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CCEditorTitle: return "计算字段集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CellGroupName: return "单元格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CenterBandH: return "水平居中".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CenterBandHD: return "将所选控件在带区内水平居中".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CenterBandV: return "垂直居中".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CenterBandVD: return "将所选控件垂直居中".L10N();
                // The Chart cases that start here cover chart editing text: collection editors,
                // filter operators, tooltip verbs and series point fields. Each one still follows
                // the same literal-then-L10N path as every other case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartAnchorPoint: return "选择定位点".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartAnnotationsCollectionEditor: return "批注集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartAnnotationShapePosition: return "选择形状位置".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartAxisVisibility: return "轴能见度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartConstantLinesCollectionEditor: return "常量行集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartCustomLabelsCollectionEditor: return "自定义轴标签集合编辑器".L10N();
                // The literals for ChartDataFilterOperationAnd and ChartDataFilterOperationOr are
                // one ideograph each. The And literal is also returned, in a separate case, for
                // TransThemesHeaderSelectLayoutSum.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartDataFilterOperationAnd: return "和".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartDataFilterOperationOr: return "或".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartDataFiltersCollectionEditor: return "数据筛选集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPanesCollectionEditor: return "图表窗格集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPaletteCollectionEditor: return "编辑调色板".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPointIndicatorsCollectionEditor: return "指示器集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPointLegendsCollectionEditor: return "图例集编辑器".L10N();
                // The three ChartPointTooltip cases for add, load and save each return one short
                // verb. The load literal is the same text Load returns, and the save literal is
                // the same as WCCSaveFile's, but each id keeps its own case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPointTooltipAdd: return "添加".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPointTooltipLoad: return "负载".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPointTooltipSave: return "保存".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartPointTooltipsCollectionEditor: return "调色板编辑器".L10N();
                // RecipientsCollectionEditor sits among the Chart ids but is dispatched by value
                // like every other case. Its position in the list changes nothing, so moving it
                // elsewhere is a layout-only edit.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.RecipientsCollectionEditor: return "收件人集合编辑器".L10N();
                // ChartRunDesigner and PivotGridDesignerRunDesigner return the same literal, each
                // from its own case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartRunDesigner: return "运行设计器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartScaleBreaksCollectionEditor: return "刻度线集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSecondaryAxesXItemsCollectionEditor: return "辅助轴X集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSecondaryAxesYItemsCollectionEditor: return "次轴Y集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesGroup: return "系列".L10N();
                // This two-ideograph literal is returned here, for ChartSummaryFunctionArgument
                // and for DiaKeyFFE_Argument. That is three ids with one text but three separate
                // cases, so a change to one does not reach the others.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesPointArgument: return "论证".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesPointColor: return "颜色".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesPoint: return "点".L10N();
                // ChartSeriesPointPattern, DiaKeyProperties and ReportDataTypeOfColumn all return
                // this same literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesPointPattern: return "性质".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesPointsCollectionEditor: return "系列集合编辑器".L10N();
                // ChartSeriesPointValue, DiaKeyFFE_Value and NewDlgValue all return this literal.
                // Editing the text for one of them means editing only that one case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesPointValue: return "价值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesPoints: return "系列点".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesTitlesCollectionEditor: return "系列标题集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSeriesViewSelectorTitle: return "选择系列视图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartStripsCollectionEditor: return "条带集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSummaryFunctionArgument: return "论证".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSummaryFunctionEditorChooseSummaryFunctionText: return "选择摘要函数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSummaryFunctionEditorEmptyListText: return "没有要选择的数据".L10N();
                // The parentheses in this literal are the full-width forms, not ASCII ones, so the
                // string passed to L10N contains those wider code points. EditNoneProp returns the
                // identical literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSummaryFunctionNoneItemText: return "（无）".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartSummaryFunctionsCollectionEditor: return "摘要函数编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ChartTitlesCollectionEditor: return "图表标题集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.CmdDesignerAnnotateChart: return "添加图表元素".L10N();
                // The ct ids begin with a lowercase prefix, as the enum declares them. C# member
                // names are case-sensitive, so a label spelled with different capitals names a
                // different member, or none at all.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctAreaSeries3D: return "区域序列三维".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctAreaSeries: return "区域序列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctBarSeries3D: return "棒材系列3D".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctBarSeries: return "棒材系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctFinancialSeries: return "金融系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctFunnelSeries: return "漏斗系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctGanttSeries: return "甘特系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctLineSeries3D: return "线系三维".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctLineSeries: return "线系".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctPieAndDoughnutSeries: return "派和甜甜圈系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctScatterSeries: return "点气泡系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctSchemaSeriesWithPolarCoordinate: return "极坐标系".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctSchemaSeriesWithRadarCoordinate: return "雷达系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ctSchemeSeriesWithRectangleCoordinate: return "系列系列".L10N();
                // This literal embeds the key name ctrl in lowercase ASCII, while the
                // keyboard-help literals below use CTRL and Ctrl. Each literal is passed on
                // exactly as spelled, with no case folding before L10N.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DemDesignerKeyboardNavigationComment2: return "按住ctrl键并用鼠标左键移动注释".L10N();
                // DiaKeyCeOption and DiaKeyT_ConstantLine return the same literal. The numbered
                // CeOption ids that follow each return a different one.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyCeOption: return "恒线".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyCeOption2: return "坐标轴断裂".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyCeOption3: return "条".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyCeOption4: return "轴单元".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyChangeChartType: return "更改图表类型".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyEET_Annotation: return "注释".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyEET_Axis: return "第二轴X".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyEET_AxisOrdinate: return "次轴Y".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyEET_ChartTitle: return "图表标题".L10N();
                // DiaKeyEET_Legend and DiaKeyT_Legend share this literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyEET_Legend: return "传说".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyEET_Panel: return "窗格".L10N();
                // Four ids return this same literal: ChartSeriesGroup, this one,
                // DiaKeyFFE_SeriesName and DiaKeyT_Series.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyEET_Series: return "系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyElementGroup: return "图表元素".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_Argument: return "论证".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_DataSource: return "选择数据源".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_DiversifyLevel: return "颜色".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_GroupName: return "数据".L10N();
                // DiaKeyFFE_GroupNameNone and NonItem both return this two-ideograph literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_GroupNameNone: return "没有".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_NoData: return "没有要显示的数据".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_SeriesName: return "系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_tip: return "提示提示".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFFE_Value: return "价值".L10N();
                // This enum member's name mixes ASCII letters and ideographs, which C# allows in
                // identifiers. The label must reproduce those characters exactly to name the same
                // member, so it cannot be retyped with only ASCII letters.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyFireFox设计师: return "图表设计器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelpDragging2: return "将数据成员拖动到相应的单元格以定义图表数据".L10N();
                // The \n escape compiles to a single line-feed character, so the returned text has
                // two lines and L10N is handed the break already inside its argument.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelpSliceClick3: return "用鼠标左键CTRL键\n分解或折叠切片".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelpScroll4: return "用鼠标左键Ctrl键滚动图表".L10N();
                // The keyboard-help ids come in pairs: the id without a trailing 2 returns the
                // action word, and its KBD2 partner returns the key and mouse combination. The
                // combinations keep Ctrl, Shift, Alt and the plus sign in ASCII inside the
                // literal. For example, ZoomKBD2 passes Shift, a plus sign and four ideographs,
                // ten characters, to L10N.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_2DDiagram_RotateKBD: return "旋转".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_2DDiagram_RotateKBD2: return "Ctrl+鼠标左键".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_3DDiagram_RollKBD: return "纸卷".L10N();
                // Unlike the other combinations, which pair a key with the left mouse button, this
                // one pairs Ctrl with the mouse wheel: four ASCII letters, a plus sign and four
                // ideographs.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_3DDiagram_RollKBD2: return "Ctrl+鼠标滚轮".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_ZoomKBD: return "放大".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_ZoomKBD2: return "Shift+鼠标左键".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_ZoomOutKBD: return "缩小".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyHelp_CW_ZoomOutKBD2: return "Alt+鼠标左键".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyOptions: return "选项".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyProperties: return "性质".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyRedo: return "重做".L10N();
                // DiaKeyShowOnOffDesigner returns a whole sentence rather than a short label, and
                // L10N receives it as one string.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyShowOnOffDesigner: return "每次添加新图表时显示设计器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeySrE_Indicator: return "指示器".L10N();
                // This literal is shared by DiaKeySrE_Label, DiaKeyT_ChartLabel,
                // DiaKeyT_SeriesTitle and TransReportStyleTitle. The four separate cases each
                // return it.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeySrE_Label: return "书名".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeySrE_Point: return "系列元素".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_ADiagram: return "其他图例".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Annotation: return "其他窗格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Bar2D: return "注解".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Bar3D: return "自动创建的序列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_ChartAxis3D: return "海图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_ChartLabel: return "书名".L10N();
                // DiaKeyT_ChartTitle and DiaKeyT_SeriesTitleInner both return this two-ideograph
                // literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_ChartTitle: return "标题".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_ConstantLine: return "恒线".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Funnel3D: return "三维漏斗图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Gantt: return "甘特图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Indicator: return "指标".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Legend: return "传说".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Polar: return "极坐标图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Radar: return "雷达图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_ScaleBreak: return "鳞片断裂".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Series: return "系列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_SeriesLabel: return "标签".L10N();
                // DiaKeyT_SeriesPoint and ChartSeriesPoint share this one-ideograph literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_SeriesPoint: return "点".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_SeriesTitle: return "书名".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_SeriesTitleInner: return "标题".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_SimpleDiagram2D: return "简单图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_SimpleDiagram3D: return "三维简单图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Stripe: return "条状物".L10N();
                // The literal starts with the ASCII word Swift, followed by two ideographs. L10N
                // receives the mixed string as a whole.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_Swift: return "Swift绘图".L10N();
                // DiaKeyT_XAxis and DiaKeyX_XAxis return the same literal, as do DiaKeyT_XyAxis
                // and DiaKeyX_XyAxis. Each of the four ids is still matched by its own case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_XAxis: return "辅助X轴".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_XyAxis: return "次级Y轴".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_XyDiagram2D: return "XY图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyT_XyDiagram3D: return "三维XY图".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyX_XAxis: return "辅助X轴".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DiaKeyX_XyAxis: return "次级Y轴".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DockBarItemUndo: return "撤消".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DskClearRule: return "清除".L10N();
                // Several Dsk texts reappear under other ids. DskClearRules matches
                // FrmFormattingRuleWorksheetTool_ClearFormatRule, DskCloneRule matches
                // FrmFormattingRuleWorksheetTool_CloneFormatRule, and DskClearStyle matches
                // XtraDesignerClearStyle. DskCloneStyle and XtraDesignerCloneStyle return
                // different literals.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DskClearRules: return "清除格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DskClearStyle: return "风格清晰".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DskCloneRule: return "克隆格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.DskCloneStyle: return "克隆风格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditAdvFilterItemGroup: return "集合项".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditAdvFilterItemGroupAnd: return "柱".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditAdvFilterItemGroupNot: return "列向左".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditAdvFilterItemGroupOr: return "从右到右".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditAdvFilterItemValue: return "条件编辑器".L10N();
                // EditBinding is one of five ids returning this two-ideograph literal. The others
                // are TsmiEdit, TsmiEditD, TsmiToolbox4 and TsmiToolbox5.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditBinding: return "编辑".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCalculatedField: return "编辑表达式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCalculatedFieldCalculatedFieldName: return "编辑计算字段".L10N();
                // EditCopy and EditCopyD2 return the same short literal, and EditCopyD22 returns a
                // longer sentence. The cut and paste groups follow the same three-case shape:
                // EditCut, EditCutDd and EditCutDd2, then Paste, PasteD and PasteDd.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCopy: return "拷贝".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCopyD2: return "拷贝".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCopyD22: return "复制所选控件并将其放到剪贴板上".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCut: return "切割".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCutDd: return "切割".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditCutDd2: return "从报表中剪切所选控件并将其放到剪贴板上".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDataConnection: return "配置连接".L10N();
                // EditDataQueriesItemValue and EditDataQueriesItemValueDescription return the
                // identical literal, while EditDataQueriesItemValue2 returns a different one.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDataQueriesItemValue: return "管理查询".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDataQueriesItemValue2: return "管理关系".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDataQueriesItemValueDescription: return "管理查询".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDSDataQueriesItemValue: return "重建数据库架构".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDSDataQueriesItemValue2: return "重建模式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDSDataQueriesItemValueDescription2: return "主细节关系编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDSDataQueriesItemValueDescription1: return "更新模式".L10N();
                // EditDs and EditDsD both return the same one-word literal, while EditDsD2 and
                // EditDsD3 return longer phrases. Those two longer literals reappear for
                // FrmFormattingRuleWorksheetTool_DeleteUnUsedFormatRule and
                // XtraDesignerDeleteUnUsedStyle.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDs: return "删除".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDsD: return "删除".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDsD2: return "删除未使用的格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDsD3: return "删除未使用的样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDuplicatedParameterPath: return "在报表中设计向导".L10N();
                // The two EditDynamicListLookUpSettingsString ids carry numeric suffixes in the
                // enum and are matched like any other member. The second returns the same literal
                // as EditCalculatedFieldCalculatedFieldName.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDynamicListLookUpSettingsString1021: return "编辑绑定".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditDynamicListLookUpSettingsString1022: return "编辑计算字段".L10N();
                // The Edit cases from here to EditWatermark each return a phrase that opens with
                // the same two-ideograph verb. Each literal is complete in itself, so the verb is
                // repeated in every one and is not prefixed by code.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditFormattingRules: return "编辑格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditFormattingWorksheets: return "编辑格式规则工作表".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditGroupFields: return "编辑组字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditHierarchy: return "编辑层次".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditNoneProp: return "（无）".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditParameters: return "编辑参数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditSortFields: return "编辑排序字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditStyle: return "编辑风格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditStylesheet: return "编辑样式表".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EditWatermark: return "编辑水印".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ErrorMessage2: return "误差".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EXCriteriaEditorCaption: return "领域".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EXCriteriaEditorField: return "表达式编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EXCriteriaEditorFieldRow: return "场".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EXDataSourceBrowserCaption: return "字段列表".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EXFilterCriteriaEditorField: return "领域".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.EXFilterCriteriaEditorFieldRow: return "筛选字符串编辑器".L10N();
                // Each Font case returns a verb phrase rather than a noun. FontName and FontSize
                // share the leading characters 更改字体, with the size case adding two more
                // ideographs, so a change to that shared verb must be made in both literals.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FontBold: return "将字体加粗".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FontItalic: return "将字体设为斜体".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FontName: return "更改字体".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FontSize: return "更改字体大小".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FontStrikeout: return "删除字体".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FontUnderline: return "给字体加下划线".L10N();
                // ForeColor returns the same sentence shape as BackColor, with the two ideographs
                // for the colour kind swapped.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ForeColor: return "设置控件的前景色".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FormatGroup: return "类别".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FormattingCategoryCustom: return "自定义格式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FormattingCategoryGeneral: return "常规格式没有特定的数字格式".L10N();
                // The FormattingCategory cases return labels for the format string editor. General
                // is the longest, a full sentence, while Sample is two ideographs.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FormattingCategorySample: return "样本".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FormattingCategoryStandard: return "标准格式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FormattingStringEditorTitle: return "格式字符串编辑器".L10N();
                // The FrmFormattingRuleWorksheet cases repeat several texts already returned
                // elsewhere. They are still separate cases, so a wording change made in one spot
                // will not show in the other ids.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleControl: return "应用于控件的规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheet: return "报表中可用的规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetFormatRuleTable: return "编辑规则表".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetTitle: return "格式化规则编辑器".L10N();
                // This literal has no trailing space, unlike the AddFormattingRule literal near
                // the top, so L10N sees two different strings for what reads as the same phrase.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetTool_AddFormatRule: return "添加格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetTool_ClearFormatRule: return "清除格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetTool_CloneFormatRule: return "克隆格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetTool_DeleteUnUsedFormatRule: return "删除未使用的格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetTool_RemoveFormatRule: return "删除格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.FrmFormattingRuleWorksheetTool_ToolTipStringFormattingRuleSheet: return "格式化规则工作表编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrfDesignerGroupAndSort_CountGroupColumn: return "伯爵".L10N();
                // The GrfDesignerGroupAndSort ids cover the group-and-sort panel. The add,
                // show-footer and show-header cases each return a short phrase of their own.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrfDesignerGroupAndSort_Em: return "群与排序".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrfDesignerGroupAndSort_ItemAdd: return "添加组".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrfDesignerGroupAndSort_ItemAddSortBy: return "添加排序".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrfDesignerGroupAndSort_ItemShowFooter: return "显示页脚".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrfDesignerGroupAndSort_ItemShowHeader: return "显示头".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrpFieldsCollectionHeader: return "组字段集合编辑器".L10N();
                // GrpGroupFooter and GrpGroupHeader return different literals. The footer literal
                // ends in 页脚, the same two ideographs that PageFooter returns.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrpGroupFooter: return "分组页脚".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.GrpGroupHeader: return "组标题".L10N();
                // Four HorizSpacing operations appear, delete, decrease, increase and make-equal,
                // each in a short form and a D form. Two of the ids are spelled Descrease, and
                // labels must match the enum member names exactly as they are written.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingDeleteDesc: return "删除水平间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingDeleteDescD: return "删除所选控件之间的水平间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingDescrease: return "减小水平间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingDescreaseD: return "减小所选控件之间的水平间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingIncrease: return "增加水平间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingIncreaseD: return "增加所选控件之间的水平间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingMakeEqual: return "使水平间距相等".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.HorizSpacingMakeEqualD: return "使所选控件之间的水平间距相等".L10N();
                // Insert, InsertBand and InsertDetailReport return literals that all open with the
                // same two-ideograph verb. The band and report cases add their object.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.Insert: return "插入".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.InsertBand: return "插入带".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.InsertDetailReport: return "插入详细报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.InValidValue: return "无效值".L10N();
                // Load returns the same literal as ChartPointTooltipLoad, while LoadFile returns a
                // longer phrase of its own.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.Load: return "负载".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.LoadFile: return "加载文件".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.Lookup: return "查找值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.MoveItemDown: return "向下移动".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.MoveItemUp: return "向上移动".L10N();
                // The NewDlg cases label the fields of the new-parameter dialog: multi-select,
                // default value, description, lookup kinds, name, visibility, type and value.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgAllowMultiSelect: return "允许多个值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgDefValue: return "默认值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgDescription: return "描述".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgDynamicListLookUpSettings: return "动态值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgName: return "名字".L10N();
                // The quotation marks around the parameter word are full-width corner-style
                // characters, not ASCII double quotes. They need no escaping and reach L10N as
                // part of the text.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgNewParameterVisible: return "在“参数”面板中显示".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgStaticListLookUpSettings: return "静态值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgSupportMultivalue: return "支持标准值的集合".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgType: return "类型".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewDlgValue: return "价值".L10N();
                // NewggFile returns a short title and NewggFileD a whole sentence. This is the
                // same short and long pairing seen with the D ids above.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewggFile: return "新报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewggFileD: return "启动报告向导以创建新报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NewParameter: return "新建报表参数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.NonItem: return "没有".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.OFBItemNewCatalog: return "正常开放".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.OpenFile: return "打开报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageFooter: return "页脚".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageHeader: return "页眉".L10N();
                // PageOrientation_Portrait and PageOrientation_Profile return the two orientation
                // words, each as its own case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageOrientation_Portrait: return "纵向".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageOrientation_Profile: return "横向".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageSetting: return "页面设置".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageSettingD: return "调整报表的页面设置".L10N();
                // The three PageSettingPageMargin cases differ only in the unit named inside the
                // literal: hundredths of an inch, pixels, and tenths of a millimetre, matching the
                // suffix of each id.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageSettingPageMarginHundredths: return "以百分之一英寸为单位的页边距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageSettingPageMarginPixels: return "以像素为单位的页边距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PageSettingPageMarginTenthsMm: return "以十分之一毫米为单位的页边距".L10N();
                // ParameterBindingsEditor and ParameterBindingsEditorTitle return identical
                // literals, each from its own case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ParameterBindingsEditor: return "参数绑定集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ParameterBindingsEditorTitle: return "参数绑定集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ParameterCollectionEditor: return "参数".L10N();
                // The ParameterCollectionEditor hint cases return the same texts as AddParameter
                // and EditParameters. AddParameter's literal has a trailing space and this one
                // does not, so L10N receives different strings.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ParameterCollectionEditorAddHint: return "添加参数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ParameterCollectionEditorEditHint: return "编辑参数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ParameterCollectionEditorNewParameterName: return "添加新参数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ParameterCollectionEditorTitle: return "参数集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.Paste: return "粘贴".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PasteD: return "粘贴".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PasteDd: return "粘贴剪贴板的内容".L10N();
                // The PivotGrid cases cover the pivot grid designer and its collection editors.
                // Each returns a fixed literal like the rest of the switch.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridDesignerAddToAreaHint: return "向区域添加新字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridDesignerAreaOfNewFieldHint: return "新字段的字段区域".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridDesignerRunDesigner: return "运行设计器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridDesignerTitle: return "数据透视网格设计器".L10N();
                // The literal opens with the ASCII text PivotGridField followed by ideographs. The
                // sort-conditions case below uses the same ASCII opening.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridFieldCustomTotalsEditor: return "PivotGridField自定义汇总编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridFieldsEditor: return "字段集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridFieldSortConditionsCollectionEditor: return "PivotGridField排序条件集合编辑器".L10N();
                // The ASCII abbreviation OLAP stays in Latin letters at the start of the literal,
                // and the ideographs follow it.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.PivotGridOlapConnectionStringsEditor: return "OLAP连接字符串编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ReportConditionDesigner_RepeatCondition: return "重复条目字段条件".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ReportDataTypeOfColumn: return "性质".L10N();
                // The Src cases from here to SrcWordWrap return property labels. Many are short
                // nouns, and each is passed through L10N the same way as the longer phrases.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcActualValue: return "实际价值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcAnchorVertical: return "垂直定位".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcAngle: return "角度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcAutoModule: return "自动模块".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcAutoWidth: return "自动宽度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcBookmark: return "书签".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcBoundDataMember: return "绑定字段".L10N();
                // SrcCanGrow and SrcCanShrink return parallel literals that share the opening 可以
                // and differ in the final two ideographs.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcCanGrow: return "可以生长".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcCanShrink: return "可以收缩".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcCheckState: return "检查状态".L10N();
                // SrcColumnCount, SrcColumnSpacing and SrcColumnWidth each return their own
                // literal. Spacing and width share an opening ideograph, while count uses a
                // different one.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcColumnCount: return "列计数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcColumnSpacing: return "柱间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcColumnWidth: return "柱宽".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcDataBindings: return "数据绑定".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcDataMember: return "数据成员".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcDataSource: return "数据来源".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcDetailCount: return "设计时的细节计数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcDisplayMember: return "显示成员".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcEnabled2: return "启用".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcField: return "Field".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcFillColor: return "填充颜色".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcFilterString: return "过滤字符串".L10N();
                // SrcFormatString returns two ideographs, and SrcFormatString2 extends the same
                // word with three more.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcFormatString: return "格式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcFormatString2: return "格式字符串".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcGroupAlignment: return "团体联盟".L10N();
                // SrcIgnoreNulls and TransThemesHeaderSelectLayoutIgnmalla return this same
                // literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcIgnoreNulls: return "忽略空值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcImage: return "图像".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcImageAlignment: return "图像对齐".L10N();
                // The ASCII letters URL stay in Latin script inside the literal, as they do for
                // SrcReportSourceUrl below.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcImageUrl: return "图像URL".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcKeepTogether: return "保持在一起".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcLayout: return "水平".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcLineDirection: return "线路方向".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcLineStyle: return "线条风格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcLineWidth: return "线宽".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcMaximum: return "Maximum".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcMeasureUnit: return "测量单位".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcMinimum: return "最小值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcModule: return "模块".L10N();
                // SrcMultiColumn2 and SrcMultiColumn share their first three ideographs and differ
                // in the last two.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcMultiColumn2: return "多列布局".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcMultiColumn: return "多列模式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcMultiLine: return "多线".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcOrientation: return "方向".L10N();
                // SrcPageInfo and SrcPageInformation return different literals even though the id
                // names are close.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcPageInfo: return "分页".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcPageInformation: return "页面信息".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcParentBookmarkProperty: return "父书签".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcPrintAtBottom: return "底部打印".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcPrintOn: return "打印".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcRepeatEveryPage: return "每页重复".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcReportSourceUrl: return "报告源URL".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcRunBand: return "跑步带".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSegmentThickness: return "线段宽度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcShape: return "形状".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcShowText: return "显示文本".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSizing: return "上浆".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSortSummaryWith: return "排序摘要".L10N();
                // SrcSortType and XrGroupFilterStringEditorGroupShowSortOrderan return the same
                // literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSortType: return "排序顺序".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcStartPageNumber: return "起始页码".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcStretching: return "拉伸".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSummary: return "总结".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSummaryFunc: return "摘要功能".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSummaryRunning: return "总结运行".L10N();
                // SrcSummaryType_Group, _Page and _Report return one- or two-ideograph literals.
                // The page literal is the same single ideograph ZZZPage returns at the end of the
                // switch, and the report literal is shared with TsmiReport and
                // TsmiToolboxeDesigner.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSummaryType_Group: return "组".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSummaryType_Page: return "页".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSummaryType_Report: return "报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcSymbol: return "符号学".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcTargetValue: return "目标值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcText: return "文本".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcValueMember: return "价值成员".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcViewStyle: return "视图样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcViewTheme: return "查看主题".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcViewType: return "视图类型".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.SrcWordWrap: return "字包装".L10N();
                // TlbReDo2 returns the same word as DiaKeyRedo, and TlbReDo3 returns the longer
                // phrase.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbReDo2: return "重做".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbReDo3: return "重做上一个操作".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbRemoveRule: return "移除".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbRemoveRules: return "删除所有格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbRemoveStyle: return "删除所有参数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbRemoveStyles: return "删除所有样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbRemoveUnUsedRule: return "删除所有计算字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbRename: return "删除格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbRenameStyle: return "移除样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbSelectRule: return "删除未使用的格式规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TlbSelectStyle: return "删除未使用的样式".L10N();
                // ToolBoxCommandReportExplorer and ToolboxGroupCommands differ in the case of the
                // letter B, so they are distinct enum members with separate cases.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ToolBoxCommandReportExplorer: return "报表资源管理器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ToolboxGroupCommands: return "组件".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ToolControlRulesCollection: return "格式化规则".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ToolControlStylesCollectionEntr: return "风格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransFormationTitle: return "报表页脚".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransFormationTitle2: return "报表标题".L10N();
                // The comma inside this literal is the full-width form, so it is one character of
                // the string and not a C# separator.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportGroupingTitle: return "创建多个组，每个组具有一个字段值，或在同一组中定义多个字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayout: return "可用列".L10N();
                // The literal ends with a full-width full stop, which is part of the text passed
                // to L10N.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitle: return "报告布局指定所选数据字段在单个页面上的排列方式。".L10N();
                // The literals for AlignedLeft1, AlignedLeft2, Outline1 and Outline2 end in the
                // ASCII digit that matches the id's numeral. The other layout-style cases return
                // words only.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleAlignedLeft1: return "左对齐1".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleAlignedLeft2: return "左对齐2".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleBlock: return "柱状的".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleJustified: return "正当的".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleOutline1: return "大纲1".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleOutline2: return "大纲2".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleStepped: return "举步".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportLayoutTitleTabular: return "表格的".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportStyle: return "报告样式指定报告的外观".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportStyleLegend: return "解说词".L10N();
                // TransReportStyleLegend2 and DiaKeyFFE_GroupName both return this two-ideograph
                // literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportStyleLegend2: return "数据".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportStyleTitle: return "书名".L10N();
                // The TransReportType cases label the report-type choice: a prompt sentence, then
                // the data-bound and empty options.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportType: return "选择要创建的报告类型".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportTypeDataBinded: return "数据绑定报表".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportTypeEmpty: return "空报表".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransReportTypeEx: return "是的非".L10N();
                // The TransLabelOptions cases label the label-layout settings: one description
                // sentence, then the four margins, two pitches, label height and width, and page
                // size.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsDescription: return "如果需要，可以在此处调整标签的参数".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsBottomMargin: return "底缘".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsHorizontalPitch: return "水平螺距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsLabelHeight: return "标号高度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsLabelWidth: return "标签宽度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsLeftMargin: return "左缘".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsPageSize: return "页面大小".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsRightMargin: return "右边缘".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsTopMargin: return "上缘".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelOptionsVerticalPitch: return "垂直节距".L10N();
                // This literal is one unbroken sentence with no punctuation between its two
                // clauses. L10N receives it exactly as written.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransMultiQueryGroupingDescription: return "对所选报表中的数据分组您可以为每个组指定一个或多个字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransMultiQueryGroupingFields: return "选择字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransMultiQueryGroupingReports: return "选择报告".L10N();
                // \r\n is two characters, a carriage return then a line feed, unlike the lone \n
                // used for DiaKeyHelpSliceClick3. The two multi-line texts therefore carry
                // different line endings into L10N.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransMultiQueryDataMembersDescription: return "选择要分配给报表及其详细报表的一个或多个数据成员\r\n选择要在这些报表中显示的字段".L10N();
                // TransMultiQueryDataFields and TransSingleQueryDataFields return the same
                // literal, as do TransMultiQueryDataMembers and TransSingleQueryDataMembers. The
                // multi and single pages keep separate cases, so their texts can differ once one
                // is edited.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransMultiQueryDataFields: return "选择数据字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransMultiQueryDataMembers: return "选择数据成员".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransSingleQueryDataMembersDescription: return "选择将向报表提供数据的报表数据成员和数据字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransSingleQueryDataFields: return "选择数据字段".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransSingleQueryDataMembers: return "选择数据成员".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransColumnsDescription: return "选择要在报表中显示的列".L10N();
                // TransColumnsAvailable returns the same literal as TransReportLayout above.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransColumnsAvailable: return "可用列".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransColumnsSelected: return "所选列".L10N();
                // The ASCII letters ID stay in Latin script in the middle of this literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelProductDescription: return "通过指定产品及其ID选择一个预定义标签".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelProductHeight: return "高度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelProducts: return "标签产品".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelProductPaperType: return "纸张类型".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelProductNumber: return "产品编号".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransLabelProductWidth: return "Width".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransTemplateLabel: return "我们有处理报告所需的所有信息".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransTemplateTitle: return "报告题目".L10N();
                // The literal ends in a full-width question mark, which belongs to the string.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransThemesHeaderSelectLayout: return "您要计算哪些汇总函数？".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransThemesHeaderSelectLayoutAvg: return "动静脉畸形".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransThemesHeaderSelectLayoutCount: return "数量".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransThemesHeaderSelectLayoutIgnmalla: return "忽略空值".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransThemesHeaderSelectLayoutMax: return "马克斯".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransThemesHeaderSelectLayoutMin: return "分钟".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TransThemesHeaderSelectLayoutSum: return "和".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiAlign: return "对准".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiArrange: return "安排".L10N();
                // TsmiDesignerAG and TsmiToolboxReportDesigner return the same literal.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiDesignerAG: return "报表设计器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiEdit: return "编辑".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiEditD: return "编辑".L10N();
                // TsmiFontD and TsmiToolbox6 share this two-ideograph literal, and TsmiArrange and
                // TsmiToolbox3 share another one.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiFontD: return "字体".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiL2: return "布局".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiPreviewReport: return "打印预览".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiReport: return "报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolbox3: return "安排".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolbox4: return "编辑".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolbox5: return "编辑".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolbox6: return "字体".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolboxeDesigner: return "报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolboxReportDesigner: return "报表设计器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolboxReportPreview: return "预览".L10N();
                // TsmiToolControlRow returns a single ideograph, while Row2 and Row3 return
                // three-ideograph phrases that differ in their middle character.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolControlRow: return "排".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolControlRow2: return "行以上".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TsmiToolControlRow3: return "行以下".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.TtsErrorMessage5: return "当前不支持从右向左模式".L10N();
                // WCCSaveFile and WccSaveFileDlg differ in the case of their prefix, which makes
                // them separate enum members, and both return the same word. Of the Dlg variants
                // that follow, WccSaveFileDlgD and WccSaveFileDlgDd2 return sentences and
                // WccSaveFileDlgDd returns the short save-as label.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WCCSaveFile: return "保存".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WccSaveFileDlg: return "保存".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WccSaveFileDlgD: return "保存当前报告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WccSaveFileDlgDd: return "另存为".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WccSaveFileDlgDd2: return "用新名称保存当前报表".L10N();
                // WccScriptEditorButton returns a short label, and WccScriptEditorButtonToolTip1
                // returns the longer sentence for the same button.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WccScriptEditorButton: return "脚本".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WccScriptEditorButtonToolTip1: return "显示或隐藏脚本编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WNFormattingRuleWithControl: return "使用格式规则选择控件".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.WNStyleWithControl: return "选择具有样式的控件".L10N();
                // The XpDesignerBAB ids form a group of three: two short literals and one sentence
                // naming the selected controls.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerBAB2: return "向后发送".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerBABd: return "送回".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerBABdd: return "将所选控件移到后面".L10N();
                // The XpDesignerSize ids pair a form ending in 2 or D with a form ending in 2d or
                // Dd that returns the longer sentence. SizeMakeEqual, the height and width
                // variants, and SizeToGrid each follow this pattern.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeMakeEqual2: return "尺寸相同".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeMakeEqual2d: return "使所选控件具有相同的大小".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeMakeEqualH2: return "使高度相同".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeMakeEqualH2d: return "使所选控件具有相同的高度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeMakeEqualW2: return "制作相同的宽度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeMakeEqualW2d: return "使所选控件具有相同的宽度".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeToGridD: return "大小到网格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XpDesignerSizeToGridDd: return "将所选控件调整为网格大小".L10N();
                // The Xr collection-editor ids return editor titles, and the sort-order case
                // shares its literal with SrcSortType.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XrColumnSortingEditorOnCollectionFormConfigureSortingByGroup: return "排序字段集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XrFieldSortingSummaryEditor: return "组排序摘要编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XrGroupFilterStringEditorGroupShowSortOrderan: return "排序顺序".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XrGroupLayoutEditorOnCollectionFormGroupBySortButton: return "字符串集合编辑器".L10N();
                // The XtraDesigner style cases cover the styles editor toolbar: add, clear, clone,
                // delete unused, load, remove and save. Load and save both mention a file in their
                // literals.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerAddStyle: return "添加样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerClearStyle: return "风格清晰".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerCloneStyle: return "克隆一种风格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerDeleteUnUsedStyle: return "删除未使用的样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerLoadStyle: return "从文件加载样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerRemoveStyle: return "删除样式".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerSaveStyle: return "将样式保存到文件".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerStylesEditor: return "样式编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerSubBandCollectionEditorTitle: return "子带集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerSubBandsCollectionEditorTitle: return "编辑参数绑定".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraDesignerSummaryCollectionEditor: return "概要编辑器".L10N();
                // This case label must match the enum member name exactly as it is spelled there.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraEmbeddedReportersignerConvertLabel: return "转换为标签".L10N();
                // The XtraReportDesigner text-alignment cases each return a full sentence about
                // the control's text. The justify sentence is the longest and contains a
                // full-width comma.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportDesignerCenterAlign: return "将控件的文本居中对齐".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportDesignerJustifyAlign: return "将文本左右对齐，根据需要在单词之间添加额外的空格".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportDesignerLeftAlign: return "将控件的文本左对齐".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportDesignerRightAlign: return "将控件的文本右对齐".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportDesignerTextAlignBottom: return "将控件的文本底端对齐".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportDesignerTextAlignMiddle: return "对齐控件的文本，使其在控件的顶部和底部之间居中".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportDesignerTextAlignTop: return "将控件的文本顶端对齐".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportLoadContent: return "目录级集合编辑器".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportPartitionName: return "未绑定的".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportRedo: return "撤消".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportUndo: return "撤消上一个操作".L10N();
                // The XtraReportVerticalSpacing cases mirror the HorizSpacing cases, with 垂直 in
                // place of 水平 in every literal. They include the same Descrease spelling in two
                // ids.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingDeleteDescription: return "删除垂直间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingDeleteDescriptionD: return "删除所选控件之间的垂直间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingDescrease: return "减小垂直间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingDescreaseD: return "减小所选控件之间的垂直间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingIncrease: return "增加垂直间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingIncreaseD: return "增加所选控件之间的垂直间距".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingMakeEqual: return "使垂直间距相等".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportVerticalSpacingMakeEqualD: return "使所选控件之间的垂直间距相等".L10N();
                // XtraReportWarning, XtraReportWatermark and XtraReportWatermarkD are separate
                // cases. The watermark pair follows the short and long pattern, with the D form
                // naming the report settings.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportWarning: return "警告".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportWatermark: return "水印".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.XtraReportWatermarkD: return "调整报表的水印设置".L10N();
                // ZOrderBehind2 and ZOrderInFront2 return the two stacking-order phrases, each
                // from its own case.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ZOrderBehind2: return "背后".L10N();
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ZOrderInFront2: return "在前面".L10N();
                // Being last in the list has no effect on dispatch. Its literal is the single
                // ideograph also returned for SrcSummaryType_Page.
                case DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId.ZZZPage: return "页".L10N();
                // Any id with no case above reaches this branch. The base implementation supplies
                // its text, and that text is returned without going through L10N, so only the
                // listed ids ever pass through the extension.
                default: return base.GetLocalizedString(id);
            }
        }
    }
}
