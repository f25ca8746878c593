/*
 * Replaces the display text of DevExpress XtraReports, mostly with Chinese text, by overriding
 * ReportLocalizer.GetLocalizedString. One switch maps each handled ReportStringId to a string
 * literal, runs that literal through the L10N() extension and returns the result at once. Ids
 * without a case reach the default branch and get the base localizer's text, so only the listed
 * entries change. No state is kept; every call evaluates its literal and L10N() again. Many
 * literals contain composite-format slots, CRLF breaks or file-dialog filter syntax, and those
 * parts must survive any edit for the formatted or split text to come out as before.
 */
using System;
using DevExpress.XtraReports.Localization;

namespace CYVIVO.Dev.Localization.Localizations
{
    /// <summary>
    /// Subclasses ReportLocalizer and adds nothing but the override below: no fields, no
    /// constructor logic and no caching. Any two instances therefore answer every id the same way.
    /// The base class's own text for an id stays reachable through the default branch of the
    /// switch.
    /// </summary>
    public class XtraReportLocalizer : ReportLocalizer
    {
        /// <summary>
        /// Resolves exactly one id per call. The switch selects the case whose label equals id, and
        /// that case returns its literal after the L10N() call, so nothing after the return runs.
        /// An id that is not listed falls to default and is answered by ReportLocalizer itself.
        /// Repeated calls with the same id repeat the L10N() call, because no result is stored
        /// between calls.
        /// </summary>
        public override string GetLocalizedString(ReportStringId id)
        {
            // Every section ends in return, so no section falls through, and the order of the
            // cases never changes which text comes back; new cases can go anywhere. C# does not
            // allow two case labels with the same constant value, so an id that is already handled
            // cannot be added a second time without a build error. Removing a case hands that id
            // to the base localizer.
            switch (id)
            {
                // The returned text holds one {0} slot wrapped in single quotes. Single quotes
                // have no meaning in composite formatting. If the text is passed to String.Format
                // with the argument Orders, the result is 保存 'Orders' with the quotes kept,
                // because only braces are special.
                case ReportStringId.MasterDetailInfoFormat:
                    return "保存 '{0}'".L10N();
                // Holds a {0} slot right before 属性绑定无效, so the message reads as the {0} property
                // binding of DrillDownControl is invalid. The first formatting argument fills that
                // position. DrillDownControl stays in Latin letters inside the literal.
                case ReportStringId.MsgFilterFailed:
                    return "DrillDownControl的{0}属性绑定无效".L10N();
                // This text and the missing-file text after the next case carry no braces. They
                // can be shown as returned, and passing them through String.Format with any
                // arguments leaves them unchanged.
                case ReportStringId.MsgEmptyFontName:
                    return "字体名称不能为空.".L10N();
                // Two slots whose roles are fixed by the sentence: {0} names the control and {1}
                // names the container. String.Format(text, "XRLabel", "PageHeader") gives
                // 无法将XRLabel控件放置到PageHeader容器中., so swapping the arguments swaps their roles in
                // the message. If a translation is reworded, both markers must stay, or one
                // argument silently disappears from the output.
                case ReportStringId.MsgImpossibleToAddToBand:
                    return "无法将{0}控件放置到{1}容器中.".L10N();
                case ReportStringId.MsgCantFindFile:
                    return "找不到文件.".L10N();
                // Deserialization problems are split across three ids. One blames a possibly wrong
                // report class name, one reports that the report could not be loaded because the
                // file may be damaged or an assembly missing, and one reports a layout that could
                // not be read. All three return fixed text without slots, so no exception detail
                // is embedded in these strings.
                case ReportStringId.MsgDeserializeError:
                    return "反序列化过程中出错-可能是错误的报表类名".L10N();
                // The CRLF pair \r\n splits this prompt into two lines. The first says the report
                // being edited and the one being opened are of different types; the second asks
                // whether to open the selected report anyway. Without the escape, both sentences
                // would run together on one line.
                case ReportStringId.MsgOpenSelectedInDesigner:
                    return "当前正在编辑的报表与试图打开的报表类型不同。\r\n是否仍要打开所选报表？".L10N();
                case ReportStringId.MsgErrorDeserializeReport:
                    return "无法加载报表。文件可能已损坏或报表程序集丢失.".L10N();
                case ReportStringId.MsgErrorDeserializeLayout:
                    return "无法加载报表的布局。文件可能已损坏或包含不正确的信息。".L10N();
                // The parameter-value and method-call texts are short statements with no slot. The
                // second names an invalid call for the object's current state rather than a bad
                // argument, so the two ids are not interchangeable even though both are fixed
                // sentences.
                case ReportStringId.MsgInvalidParameterValue:
                    return "参数值不正确".L10N();
                case ReportStringId.MsgInvalidMethodCall:
                    return "此方法调用对于对象的当前状态无效".L10N();
                // {0} sits after \r\n, so whatever is substituted there starts on its own line
                // below the heading 脚本中存在以下错误:. For example, formatting with a CRLF-separated list
                // of two errors yields three lines: the heading, then one line per error.
                case ReportStringId.MsgCodeCompileErrors:
                    return "脚本中存在以下错误:\r\n{0}".L10N();
                // This text and the next both describe script failures without any slot. One
                // covers compilation that failed for an unknown reason, the other a script that
                // compiled but could not run, so neither needs arguments.
                case ReportStringId.MsgCodeCompileErrorUnknown:
                    return "由于未知错误，脚本编译失败".L10N();
                case ReportStringId.MsgCannotGetLineNumberByToken:
                    return "脚本已编译，但无法执行".L10N();
                // Two slots. {0} sits inside the first line and names the procedure in which the
                // script failed; {1} follows the \r\n, so the error text appears on the next line.
                // String.Format(text, "OnBeforePrint", "boom") gives 执行过程OnBeforePrint中的脚本时发生以下错误:
                // followed by a new line holding boom.
                case ReportStringId.MsgCodeNotExecuted:
                    return "执行过程{0}中的脚本时发生以下错误:\r\n{1}".L10N();
                case ReportStringId.MsgBadCode:
                    return "输入的代码不正确".L10N();
                // The full-width curly quotes around ReportSource are ordinary characters inside
                // the literal, not C# string delimiters, so they need no escaping. Only an ASCII
                // double quote must be written as \" in a regular string.
                case ReportStringId.MsgSubreportReferential:
                    return "子报表控件的“ReportSource”属性不能设置为当前报表的子代".L10N();
                case ReportStringId.MsgWrongBinding:
                    return "绑定类型不正确".L10N();
                // The following texts are fixed sentences. The first rules out two instances of
                // one class on a form, the second says a detail report does not support multiple
                // columns. Neither has a slot.
                case ReportStringId.MsgRootFormExists:
                    return "无法在窗体上创建一个类的两个实例".L10N();
                case ReportStringId.MsgDetailReportCannotUseMultiColumns:
                    return "详细报告不支持多列.".L10N();
                // The text ends with a colon and has no slot. If other text, such as an exception
                // message, is appended to it, that text follows the colon directly with no space
                // or line break unless the appending code adds one.
                case ReportStringId.MsgDSFillError:
                    return "尝试填充数据源时出错。引发了以下异常:".L10N();
                // The table-of-contents messages that follow cover placement (only the report
                // header and report footer bands), a report with no bookmarks, an invalid leader
                // symbol, and the refusal to add another instance to the report or to a band. None
                // of them takes arguments.
                case ReportStringId.MsgTocOutOfBands:
                    return "目录只能放置在报表页眉和报表页脚带区中.".L10N();
                case ReportStringId.MsgTocNoBookmarks:
                    return "报告中找不到书签。要创建目录，请至少为一个报表元素指定书签.".L10N();
                case ReportStringId.MsgTocInvalidLeaderSymbol:
                    return "无效的前导符号.".L10N();
                case ReportStringId.MsgCannotInsertTocToReport:
                    return "不能再向报表中添加目录实例.".L10N();
                case ReportStringId.MsgCannotInsertTocToBand:
                    return "不能再向带区添加目录实例.".L10N();
                // A yes/no question with no slot. The question mark is the ASCII one, unlike the
                // full-width punctuation used in some other prompts; either prints as typed, since
                // only braces matter to composite formatting.
                case ReportStringId.MsgSaveModifiedData:
                    return "是否确实要应用这些更改?".L10N();
                // The two hierarchical-printing messages share the same first sentence and differ
                // in the cause given in the second. One cites an invalid field in
                // HierarchyPrintOptions, the other the same field being used as both key and
                // parent. The property name stays in Latin letters in both.
                case ReportStringId.MsgIncorrectDataMemberForHierarchicalPrinting:
                    return "无法以分层模式打印报表数据。指定给详细信息栏的HierarchyPrintOptions的字段无效.".L10N();
                case ReportStringId.MsgConflictingDataMemberForHierarchicalPrinting:
                    return "无法以分层模式打印报表数据。相同的键和父字段被指定给细节栏的HierarchyPrintOptions.".L10N();
                // The bookmark-loop and text-too-large messages are single fixed sentences with a
                // trailing ASCII period.
                case ReportStringId.MsgBookmarksLoop:
                    return "报告中有循环书签.".L10N();
                case ReportStringId.MsgTextIsTooLarge:
                    return "文本太大.".L10N();
                // The layout is: the sentence, an empty line, 详细信息:, another empty line, then {0}.
                // Each \r\n\r\n yields one empty line, so a permission exception's text
                // substituted for {0} sits alone at the bottom, separated from the heading.
                case ReportStringId.MsgPermissionDemandExceptionMessage:
                    return "您没有足够的权限执行此报表中的脚本.\r\n\r\n详细信息:\r\n\r\n{0}".L10N();
                // Shown while a legacy layout is imported. It is fixed text without slots and can
                // be displayed without String.Format.
                case ReportStringId.MsgImportReportLegacyLayoutCaption:
                    return "导入报表布局.拜托，等等...".L10N();
                // 填充应大于或等于0. states the padding range, zero or more, as fixed text. The bound is
                // written into the literal itself, so there is no argument to supply.
                case ReportStringId.MsgInvalidPadding:
                    return "填充应大于或等于0.".L10N();
                // The export, right-margin, print-bounds and subreport warnings each end with a
                // hyphen and {0}, where the list of affected controls goes. Two of them place the
                // slot directly after the hyphen and two leave a space, and that spacing carries
                // into the formatted text. Formatting the export warning with xrLabel1, xrLabel2
                // ends the message in 文本-xrLabel1, xrLabel2 followed by the literal's period.
                case ReportStringId.MsgIntersectionsExportWarning:
                    return "导出警告：以下控件重叠，可能被错误地导出为HTML、RTF、DOCX、XLS、XLSX、CSV和文本-{0}.".L10N();
                case ReportStringId.MsgRightMarginOverflow:
                    return "打印警告：以下控件位于右侧页边距之外，这将导致打印额外的页-{0}.".L10N();
                case ReportStringId.MsgPrintBoundsOverflow:
                    return "警告：以下控件位于报表打印区域之外，无法正确打印和/或导出- {0}.".L10N();
                case ReportStringId.MsgSubreportsNotRefreshedWarning:
                    return "打印警告：保存以下报表以预览应用了最近更改的子报表- {0}.".L10N();
                // Names the key and mouse combination used to rotate shapes. It is plain text with
                // no slot.
                case ReportStringId.MsgRotateShapeHint:
                    return "使用Ctrl键和鼠标左键旋转形状.".L10N();
                // The four delete-all confirmations share the closing question 你想继续吗? and differ
                // only in what is removed: calculated fields from every data table, all
                // parameters, all styles or all formatting rules. They carry no slots, unlike the
                // two binding-deletion prompts that follow.
                case ReportStringId.MsgDeleteAllCalculatedFields:
                    return "此操作将从所有数据表中删除所有计算字段。你想继续吗?".L10N();
                case ReportStringId.MsgDeleteAllParameters:
                    return "此操作将删除所有参数。你想继续吗?".L10N();
                case ReportStringId.MsgDeleteAllStyles:
                    return "此操作将删除所有样式. 你想继续吗?".L10N();
                case ReportStringId.MsgDeleteAllFormattingRules:
                    return "此操作将删除所有格式规则。你想继续吗?".L10N();
                // Takes one slot for a single binding name; the master-detail variant after it
                // takes two, {0} and {1}, in the same sentence. Formatting that variant with
                // Orders and OrderDetails gives 此操作删除Orders和OrderDetails绑定及其包含的所有控件. 你想继续吗?
                case ReportStringId.MsgDeleteMasterBinding:
                    return "此操作将删除{0}绑定及其包含的所有控件. 你想继续吗?".L10N();
                case ReportStringId.MsgDeleteMasterDetailBinding:
                    return "此操作删除{0}和{1}绑定及其包含的所有控件. 你想继续吗?".L10N();
                // Two dialog captions, a general error title and a serialization-error title. Both
                // are fixed words with no punctuation.
                case ReportStringId.Caption_Error:
                    return "错误".L10N();
                case ReportStringId.Caption_SerializationError:
                    return "序列化错误".L10N();
                // The position variant takes the line in {0} and the character in {1}:
                // String.Format(text, 3, 15) gives 指定的表达式包含无效符号（行3，字符15).. The variant after it
                // carries no position and no slot. The full-width parenthesis and comma are
                // ordinary characters to the formatter.
                case ReportStringId.Msg_InvalidSymbolInExpression_WithLineAndPosition:
                    return "指定的表达式包含无效符号（行{0}，字符{1}).".L10N();
                case ReportStringId.Msg_InvalidSymbolInExpression:
                    return "指定的表达式无效.".L10N();
                // {0} receives the name of the custom function that was not found; with MyFunc the
                // result is 未找到自定义函数MyFunc. with no quotes around the name.
                case ReportStringId.Msg_CustomFunctionNotFound:
                    return "未找到自定义函数{0}.".L10N();
                case ReportStringId.MsgConditionMustBeBoolean:
                    return "条件必须是布尔值!".L10N();
                // Asks whether a non-empty group header or footer should be removed together with
                // its controls. The following texts say a data source is needed before grouping or
                // sorting levels can be added, and that the zoom level is reset when there is not
                // enough memory to paint.
                case ReportStringId.MsgRemoveNotEmptyBand:
                    return "要删除的组页眉或页脚不为空。是否要删除此标注栏及其控件?".L10N();
                case ReportStringId.MsgAddSortGroupToUnboundReport:
                    return "要添加新的分组或排序级别，请首先为报表提供数据源.".L10N();
                case ReportStringId.MsgNotEnoughMemoryToPaint:
                    return "没有足够的内存来画画。缩放级别将重置.".L10N();
                // Returns the product name in Latin letters instead of a Chinese phrase. It still
                // passes through L10N() like all the listed cases.
                case ReportStringId.Caption_XtraReports:
                    return "XtraReports".L10N();
                // The \" escapes put literal double quotes around {0}. Formatting with the
                // parameter name p1 yields ...子报表参数 "p1". with the quotes kept in the output.
                case ReportStringId.MsgParameterBindingError:
                    return "参数绑定将不兼容类型的值分配给子报表参数 \"{0}\".".L10N();
                // Fixed text telling the user to check that the data source and data member are
                // valid when data columns cannot be obtained. It has no slot.
                case ReportStringId.MsgCannotLoadDataColumns:
                    return "无法获取数据列。请确保报表数据源和数据成员有效.".L10N();
                // The \r\n makes this a two-line prompt: first a statement that opening the file
                // in the designer may be unsafe, then a question about whether the file came from
                // a trusted source. The text after it states that the file cannot be opened, with
                // no question and no line break.
                case ReportStringId.MsgOpenInUnsafeMode:
                    return "在报表设计器中打开此文件可能不安全.\r\n这个文件是从可信来源获得的吗?".L10N();
                case ReportStringId.MsgCantOpenInUnsafeMode:
                    return "无法打开文件，因为其内容可能不安全.".L10N();
                // A fixed explanation that the operation is unavailable for inherited reports
                // because the source report's bands may conflict with the loaded layout. It
                // contains no slot.
                case ReportStringId.Msg_OperationNotSupportedForInheritedReports:
                    return "此操作对于继承的报表不可用，因为源报表的带区与加载的报表布局的带区之间可能存在冲突.".L10N();
                // In a regular C# literal '\\' becomes a single backslash between single quotes,
                // so the rule ends with '\'符号 when displayed. Writing '\' there instead would turn
                // \' into an escaped quote, and the text would show two quotes and no backslash.
                case ReportStringId.Msg_InvalidCharacters:
                    return "此名称包含无效字符。名称应以字母开头，并且仅包含字母、数字和'\\'符号.".L10N();
                // Two name-validation texts follow the character rule: one for a name already used
                // by another element of the report, one for a reserved name. Both ask for a
                // different name and take no arguments.
                case ReportStringId.Msg_AlreadyExistedName:
                    return "报表包含具有此名称的元素。指定其他名称.".L10N();
                case ReportStringId.Msg_ReservedName:
                    return "保留此名称。指定其他名称.".L10N();
                // Three rules about the argument expression of a summary function: it may not
                // contain another summary function, may not contain an aggregate function, and may
                // not be empty. None of the three texts has a slot.
                case ReportStringId.Msg_RunningSummaryCaclulationDestinyIfParamsHaveSummaryFunctions:
                    return "摘要函数的参数表达式不能包含摘要函数.".L10N();
                case ReportStringId.Msg_FunctionParamExpressionCannotContainAggregateFunctions:
                    return "摘要函数的参数表达式不能包含聚合函数.".L10N();
                case ReportStringId.Msg_FunctionParamExpressionCannotBeEmpty:
                    return "摘要函数的参数表达式不能为空.".L10N();
                // A yes/no question about overwriting all library items, with no slot.
                case ReportStringId.Msg_ReplaceAllLibraryItems:
                    return "所有库项都将被覆盖。你想继续吗?".L10N();
                // {0} is wrapped in single quotes that stay in the output. The two removed-item
                // texts differ only in whether they go on to ask about restoring, and the version
                // without the question belongs to the NoUndo id.
                case ReportStringId.Msg_RemovedItem:
                    return "'{0}'项已删除. 要还原吗?".L10N();
                case ReportStringId.Msg_RemovedItemNoUndo:
                    return "'{0}'项已删除.".L10N();
                case ReportStringId.Msg_CantLoadLibrary:
                    return "无法从指定文件导入库项".L10N();
                // From here the ids turn from messages to UI captions for menus, bands and
                // commands. Most are short nouns or verb phrases without slots or punctuation, so
                // they can be placed directly into menu items.
                case ReportStringId.UI_SubreportMenu:
                    return "命令".L10N();
                case ReportStringId.UI_Subreport:
                    return "插入详细报告".L10N();
                case ReportStringId.UI_NoBinding:
                    return "未绑定".L10N();
                // The （C） in this label uses full-width parentheses, which are ordinary characters
                // in the literal. It is not an ampersand, which Windows Forms menus treat as an
                // access-key marker.
                case ReportStringId.UI_ViewCode:
                    return "查看代码（C）".L10N();
                case ReportStringId.UI_BringToFront:
                    return "置于顶层".L10N();
                case ReportStringId.UI_SendToBack:
                    return "置于底层".L10N();
                // The three adjust commands pair off by direction: text to bounds, bounds to text,
                // and bounds to container. Each has its own id and its own literal, so changing
                // one wording does not affect the others.
                case ReportStringId.UI_GridAlign:
                    return "网格对齐".L10N();
                case ReportStringId.UI_AdjustTextToBounds:
                    return "将文本调整到边界".L10N();
                case ReportStringId.UI_AdjustBoundsToText:
                    return "调整文本边界".L10N();
                case ReportStringId.UI_AdjustBoundsToContainer:
                    return "将边界调整到容器".L10N();
                case ReportStringId.UI_VerticalMarginsCaption:
                    return "顶部边距".L10N();
                case ReportStringId.UI_BandsDepthCaption:
                    return "页边距".L10N();
                // UI_Band1 to UI_Band8 return, in numeric order: report header, report footer,
                // page header, page footer, group header, group footer, detail and detail report.
                // The vertical detail and vertical total band captions follow as separate ids.
                case ReportStringId.UI_Band1:
                    return "报表标题".L10N();
                case ReportStringId.UI_Band2:
                    return "报表页脚".L10N();
                case ReportStringId.UI_Band3:
                    return "页眉".L10N();
                case ReportStringId.UI_Band4:
                    return "页脚".L10N();
                case ReportStringId.UI_Band5:
                    return "分组标题".L10N();
                case ReportStringId.UI_Band6:
                    return "分组页脚".L10N();
                case ReportStringId.UI_Band7:
                    return "详细".L10N();
                case ReportStringId.UI_Band8:
                    return "详细报告".L10N();
                case ReportStringId.UI_VerticalDetail:
                    return "垂直".L10N();
                case ReportStringId.UI_VerticalDetailBand:
                    return "垂直细节".L10N();
                case ReportStringId.UI_VerticalTotalBand:
                    return "垂直总计".L10N();
                // Clear, load-file and insert labels. 加载文件... keeps an ASCII three-dot ellipsis,
                // which prints as three separate period characters.
                case ReportStringId.UI_Clear:
                    return "清除".L10N();
                case ReportStringId.UI_LoadFile:
                    return "加载文件...".L10N();
                case ReportStringId.UI_Insert:
                    return "插入".L10N();
                // The insert and delete entries return bare nouns such as 行 and 列, while the verbs
                // 插入 and 删除 come from UI_Insert and UI_Delete. Each word belongs to its own id, so
                // changing the verb touches only one case.
                case ReportStringId.UI_InsertRowAbove:
                    return "行上".L10N();
                case ReportStringId.UI_InsertRowBelow:
                    return "行下".L10N();
                case ReportStringId.UI_InsertColumnToLeft:
                    return "列左边".L10N();
                case ReportStringId.UI_InsertColumnToRight:
                    return "列右边".L10N();
                case ReportStringId.UI_InsertCellsBefore:
                    return "单元格".L10N();
                case ReportStringId.UI_Delete:
                    return "删除".L10N();
                case ReportStringId.UI_DeleteRows:
                    return "行".L10N();
                case ReportStringId.UI_DeleteColumns:
                    return "列".L10N();
                case ReportStringId.UI_DeleteCells:
                    return "单元格".L10N();
                // Two even-distribution commands, one for rows and one for columns, and a
                // table-selection caption. The wording of each stands alone in its case.
                case ReportStringId.UI_DistributeRows:
                    return "均匀分布行".L10N();
                case ReportStringId.UI_DistributeColumns:
                    return "均匀分布列".L10N();
                case ReportStringId.UI_SelectTable:
                    return "转换标签".L10N();
                // Cut, copy, paste, remove and properties labels. The same 删除 text is also
                // returned for UI_Delete, UI_DeleteStyle, UI_DeleteFormattingRule and other ids;
                // because each id has its own case, retranslating one leaves the rest unchanged.
                case ReportStringId.UI_Cut:
                    return "剪切".L10N();
                case ReportStringId.UI_Copy:
                    return "复制".L10N();
                case ReportStringId.UI_Paste:
                    return "粘贴".L10N();
                case ReportStringId.UI_Remove:
                    return "删除".L10N();
                case ReportStringId.UI_Properties:
                    return "属性".L10N();
                // Add-to-library, then the band commands: insert a band, insert a vertical band,
                // insert a sub-band, and move up or down. All are fixed labels.
                case ReportStringId.UI_AddToLibrary:
                    return "添加到库".L10N();
                case ReportStringId.UI_BandAddNew:
                    return "插入带".L10N();
                case ReportStringId.UI_BandAddNewDetail:
                    return "插入垂直带".L10N();
                case ReportStringId.UI_BandAddNewSubBand:
                    return "插入子带".L10N();
                case ReportStringId.UI_BandMoveUp:
                    return "上移".L10N();
                case ReportStringId.UI_BandMoveDown:
                    return "下移".L10N();
                // Style commands: add, edit, clone, delete, remove unused, remove all and select
                // the controls that use a style. The three script-style texts that follow differ
                // only in the words 奇数 (odd) and 偶数 (even) inserted into the same phrase.
                case ReportStringId.UI_AddStyle:
                    return "添加样式".L10N();
                case ReportStringId.UI_EditStyles:
                    return "编辑样式...".L10N();
                case ReportStringId.UI_CloneStyle:
                    return "克隆样式".L10N();
                case ReportStringId.UI_DeleteStyle:
                    return "删除".L10N();
                case ReportStringId.UI_RemoveUnusedStyles:
                    return "删除未使用样式".L10N();
                case ReportStringId.UI_ClearStyles:
                    return "移除所有样式".L10N();
                case ReportStringId.UI_SelectControlsWithStyle:
                    return "使用样式选择控件".L10N();
                case ReportStringId.UI_SetScriptStyle:
                    return "为控件指定样式".L10N();
                case ReportStringId.UI_SetOddScriptStyle:
                    return "为控件指定奇数样式".L10N();
                case ReportStringId.UI_SetEvenScriptStyle:
                    return "为控件指定偶数样式".L10N();
                // The formatting-rule commands mirror the style commands above: add, edit, clone,
                // delete, remove unused, remove all and select the controls that use the rule.
                // Their texts are separate literals, not built from the style ones.
                case ReportStringId.UI_AddFormattingRule:
                    return "添加格式规则".L10N();
                case ReportStringId.UI_EditFormattingRules:
                    return "编辑格式规则...".L10N();
                case ReportStringId.UI_CloneFormattingRule:
                    return "克隆格式规则".L10N();
                case ReportStringId.UI_DeleteFormattingRule:
                    return "删除".L10N();
                case ReportStringId.UI_RemoveUnusedFormattingRules:
                    return "删除未使用的格式规则".L10N();
                case ReportStringId.UI_RemoveFormattingRules:
                    return "移除所有格式规则".L10N();
                case ReportStringId.UI_SelectControlsWithFormattingRule:
                    return "使用格式规则选择控件".L10N();
                // Two layout-application captions, one applying layout to the report and one to
                // bands, followed by an add-to-report-stylesheet caption. None takes arguments.
                case ReportStringId.UI_ApplyElementsLayoutToReport:
                    return "将布局应用于报表".L10N();
                case ReportStringId.UI_ApplyComponentsLayoutToBands:
                    return "将布局应用于标注栏".L10N();
                case ReportStringId.UI_ReportStylesheet_AddToReport:
                    return "添加到报表样式表".L10N();
                // The report-components commands cover adding, creating a folder, the clipboard
                // trio, delete, rename, import, export and reload. Import and export keep an ASCII
                // ellipsis, which marks that a dialog follows.
                case ReportStringId.UI_ReportComponents_Add:
                    return "添加到报表组件".L10N();
                case ReportStringId.UI_ReportComponents_AddFolder:
                    return "添加新文件夹".L10N();
                case ReportStringId.UI_ReportComponents_Cut:
                    return "剪切".L10N();
                case ReportStringId.UI_ReportComponents_Copy:
                    return "复制".L10N();
                case ReportStringId.UI_ReportComponents_Paste:
                    return "粘贴".L10N();
                case ReportStringId.UI_ReportComponents_Delete:
                    return "删除".L10N();
                case ReportStringId.UI_ReportComponents_Rename:
                    return "重命名".L10N();
                case ReportStringId.UI_ReportComponents_Import:
                    return "导入...".L10N();
                case ReportStringId.UI_ReportComponents_Export:
                    return "导出...".L10N();
                case ReportStringId.UI_ReportComponents_Reload:
                    return "刷新".L10N();
                // Tab captions for the run designer: layout, appearance, data, report data,
                // behavior, navigation and page settings, followed by the designer caption and
                // further tab names. All are fixed words.
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption:
                    return "布局".L10N();
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption_Appearance:
                    return "外观".L10N();
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption_Data:
                    return "数据".L10N();
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption_ReportData:
                    return "报表数据".L10N();
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption_Behavior:
                    return "行为".L10N();
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption_Navigation:
                    return "导航".L10N();
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption_PageSettings:
                    return "页面设置".L10N();
                case ReportStringId.UI_ReportRunDesigner_DesignerCaption:
                    return "用户设计者".L10N();
                case ReportStringId.UI_ReportRunDesigner_DesignTabCaption:
                    return "设计".L10N();
                case ReportStringId.UI_ReportRunDesigner_ParametersTabCaption:
                    return "参数".L10N();
                case ReportStringId.UI_ReportRunDesigner_PrintingBaseTabCaption:
                    return "结构".L10N();
                case ReportStringId.UI_ReportRunDesigner_ElementsTabCaption_Printing:
                    return "印刷".L10N();
                case ReportStringId.UI_ReportRunDesigner_ElementsTabCaption_Common:
                    return "元素".L10N();
                case ReportStringId.UI_ReportRunDesigner_OptionsTabCaption:
                    return "选项".L10N();
                // Two binding-designer choices contrasting one band per page with one band per
                // report. Both are fixed phrases.
                case ReportStringId.UI_BindingDesigner_BandByRecord:
                    return "每页一个带".L10N();
                case ReportStringId.UI_BindingDesigner_BandPerReport:
                    return "每个报告一个波段".L10N();
                // The designer caption is followed by the unsaved-changes prompts. The named
                // variant wraps {0} in \" escapes, so formatting with Report1 gives "Report1"
                // 已更改。是否保存更改? with the quotes kept.
                case ReportStringId.UI_Designer_Caption:
                    return "报表设计器".L10N();
                case ReportStringId.UI_Designer_ReportWasModified:
                    return "报告已更改。是否保存更改?".L10N();
                case ReportStringId.UI_Designer_ReportWasModifiedWithName:
                    return "\"{0}\" 已更改。是否保存更改?".L10N();
                // {0} opens the sentence and receives whatever contains bindings. With Report1 the
                // result is Report1包含绑定。是否要将它们转换为表达式? with no space between name and verb.
                case ReportStringId.UI_Designer_ConvertBindingsToExpressionsQuestion:
                    return "{0}包含绑定。是否要将它们转换为表达式?".L10N();
                case ReportStringId.UI_Designer_Convert:
                    return "转换".L10N();
                // The remember-my-choice text, the link caption about expressions, and the open
                // and save dialog captions are plain strings with no slots.
                case ReportStringId.UI_Designer_RememberSelectionAndHideQuestion:
                    return "记住我的选择，别再问我了.".L10N();
                case ReportStringId.UI_Designer_DocumentConversionWarningLinkCaption:
                    return "了解有关表达式的更多信息...".L10N();
                case ReportStringId.UI_Designer_OpenReportDialogCaption:
                    return "打开文件".L10N();
                case ReportStringId.UI_Designer_SaveReportDialogCaption:
                    return "保存文件".L10N();
                // A question offering to create a new report when none exists at the given URL.
                // URL stays in Latin letters inside the Chinese sentence.
                case ReportStringId.UI_Designer_CreateReportQuestion:
                    return "找不到具有指定URL的报表。是否要创建新报表?".L10N();
                // The snapline context menu returns cut, copy, paste, undo and redo texts that
                // match the wording of other clipboard ids, but each is an independent literal.
                case ReportStringId.UI_SnaplineMenu_Cut:
                    return "剪切".L10N();
                case ReportStringId.UI_SnaplineMenu_Copy:
                    return "复制".L10N();
                case ReportStringId.UI_SnaplineMenu_Paste:
                    return "粘贴".L10N();
                case ReportStringId.UI_SnaplineMenu_Undo:
                    return "撤消".L10N();
                case ReportStringId.UI_SnaplineMenu_Redo:
                    return "重做".L10N();
                // The more-options alignment captions come in groups of three for horizontal
                // alignment (left, center, right) and three for vertical (top, middle, bottom).
                // Each returns a short phrase ending in 对齐.
                case ReportStringId.UI_MoreOptions_GridAlign:
                    return "对齐网格".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignLeft:
                    return "左对齐".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignCenter:
                    return "居中对齐".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignRight:
                    return "右对齐".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignTopLeft:
                    return "顶部对齐".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignMiddleLeft:
                    return "中间对齐".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignBottomLeft:
                    return "底部对齐".L10N();
                // Sizing commands make width, height or both the same, or resize by the grid. The
                // spacing commands after them come in matching horizontal and vertical sets of
                // four: make equal, increase, decrease and remove.
                case ReportStringId.UI_MoreOptions_SizeWidth:
                    return "使宽度相同".L10N();
                case ReportStringId.UI_MoreOptions_AdjustGrid:
                    return "按网格调整大小".L10N();
                case ReportStringId.UI_MoreOptions_SizeHeight:
                    return "使高度相同".L10N();
                case ReportStringId.UI_MoreOptions_SizeBoth:
                    return "大小相同".L10N();
                case ReportStringId.UI_MoreOptions_HSpaceMakeEqual:
                    return "使水平间距相等".L10N();
                case ReportStringId.UI_MoreOptions_HSpaceIncrease:
                    return "增加水平间距".L10N();
                case ReportStringId.UI_MoreOptions_HSpaceDecrease:
                    return "减小水平间距".L10N();
                case ReportStringId.UI_MoreOptions_HSpaceRemove:
                    return "删除水平间距".L10N();
                case ReportStringId.UI_MoreOptions_VSpaceMakeEqual:
                    return "使垂直间距相等".L10N();
                case ReportStringId.UI_MoreOptions_VSpaceIncrease:
                    return "增加垂直间距".L10N();
                case ReportStringId.UI_MoreOptions_VSpaceDecrease:
                    return "减小垂直间距".L10N();
                case ReportStringId.UI_MoreOptions_VSpaceRemove:
                    return "删除垂直间距".L10N();
                // Centering and z-order captions, then font style toggles for bold, italic and
                // underline.
                case ReportStringId.UI_MoreOptions_HCenter:
                    return "水平居中".L10N();
                case ReportStringId.UI_MoreOptions_VCenter:
                    return "垂直居中".L10N();
                case ReportStringId.UI_MoreOptions_BringToFront:
                    return "置于顶部".L10N();
                case ReportStringId.UI_MoreOptions_SendToBack:
                    return "置于底部".L10N();
                case ReportStringId.UI_MoreOptions_FontBold:
                    return "粗体".L10N();
                case ReportStringId.UI_MoreOptions_FontItalic:
                    return "斜体".L10N();
                case ReportStringId.UI_MoreOptions_FontUnderline:
                    return "下划线".L10N();
                // Justify captions, followed by font name, font size, fore and back color, and the
                // adjust drop-down caption. All are fixed words without slots.
                case ReportStringId.UI_MoreOptions_TextAlignJustify:
                    return "左对齐".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignCenterJustify:
                    return "居中".L10N();
                case ReportStringId.UI_MoreOptions_TextAlignRightJustify:
                    return "右对齐".L10N();
                case ReportStringId.UI_MoreOptions_FontName:
                    return "字体名称".L10N();
                case ReportStringId.UI_MoreOptions_FontSize:
                    return "字体大小".L10N();
                case ReportStringId.UI_MoreOptions_ForeColor:
                    return "前景色".L10N();
                case ReportStringId.UI_MoreOptions_BackColor:
                    return "背景色".L10N();
                case ReportStringId.UI_MoreOptions_AdjustDropDown:
                    return "调整".L10N();
                // Five CRLF pairs split this tooltip into six lines: a drag-and-drop route, a line
                // holding - or -, a right-button or SHIFT drag, a choice from the pop-up menu,
                // another - or -, and the context-menu route. The table variant after it has the
                // same six-line shape, so a tooltip area sized for one fits the other.
                case ReportStringId.UI_FieldsList_ClickHint:
                    return "拖放此项可创建绑定到它的控件;\r\n- or -\r\n用鼠标右键或SHIFT键拖动此项目\r\n从弹出菜单中选择绑定控件;\r\n- or -\r\n使用关联菜单添加计算字段或参数r.".L10N();
                case ReportStringId.UI_FieldsList_TableClickHint:
                    return "拖放此项以创建包含其项的表;\r\n- or -\r\n用鼠标右键或SHIFT键拖动此项目\r\n使用字段名创建“header”表;\r\n- or -\r\n使用关联菜单添加计算字段或参数.".L10N();
                // Begins with two CRLF pairs, so when appended to other text it leaves one empty
                // line before 数据成员: and its {0} value. The data-type text after it begins with a
                // single CRLF, so appended next it lands on the following line. Appending both
                // with Orders and System.Int32 gives an empty line, 数据成员: Orders, then 数据类型:
                // System.Int32.
                case ReportStringId.UI_FieldsList_DataMember:
                    return "\r\n\r\n数据成员: {0}".L10N();
                case ReportStringId.UI_FieldsList_DataType:
                    return "\r\n数据类型: {0}".L10N();
                // Ribbon captions begin here: category name, standard-controls group and pointer
                // item, then the arrange-bands and group-field editors, which end in ellipses
                // because they open further UI.
                case ReportStringId.UI_ReportRibbonControl_DefaultPageCategoryName:
                    return "报表设计器".L10N();
                case ReportStringId.UI_ReportRibbonControl_StandardControlsGroup:
                    return "标准控制".L10N();
                case ReportStringId.UI_ReportRibbonControl_PointerItem:
                    return "指针".L10N();
                case ReportStringId.UI_ReportRibbonControl_ArrangeBands:
                    return "编辑和重新排列标注栏...".L10N();
                case ReportStringId.UI_ReportRibbonControl_EditGroupFields:
                    return "编辑组字段...".L10N();
                // Open and save captions come in two forms: one combining open with import and
                // save with export, and a plain save. About and close follow as single words.
                case ReportStringId.UI_ReportRibbonControl_Open:
                    return "打开/导入...".L10N();
                case ReportStringId.UI_ReportRibbonControl_SaveDesignBarItemCaption:
                    return "保存/导出...".L10N();
                case ReportStringId.UI_ReportRibbonControl_SaveBarItemCaption:
                    return "保存...".L10N();
                case ReportStringId.UI_ReportRibbonControl_AboutBarItemCaption:
                    return "关于".L10N();
                case ReportStringId.UI_ReportRibbonControl_CloseBarItemCaption:
                    return "关闭".L10N();
                // Load-file, format-string, summary, report-wizard and the insert and delete group
                // captions all end in an ASCII ellipsis. The data-bindings group caption that
                // follows has none.
                case ReportStringId.UI_ReportRibbonControl_LoadFile:
                    return "加载文件...".L10N();
                case ReportStringId.UI_ReportRibbonControl_FormatString:
                    return "设置字符串格式...".L10N();
                case ReportStringId.UI_ReportRibbonControl_Summary:
                    return "摘要...".L10N();
                case ReportStringId.UI_ReportRibbonControl_InvokeReportWizard:
                    return "在报表中设计向导...".L10N();
                case ReportStringId.UI_ReportRibbonControl_InsertGroup:
                    return "插入...".L10N();
                case ReportStringId.UI_ReportRibbonControl_DeleteGroup:
                    return "删除...".L10N();
                case ReportStringId.UI_ReportRibbonControl_DataBindingsGroup:
                    return "绑定".L10N();
                // Edit-text, add-field-to-area, run-designer, edit-bindings, convert-to-expression
                // and load-template commands, followed by two captions for a properties page and a
                // bindings page. All are fixed.
                case ReportStringId.UI_ReportRibbonControl_EditText:
                    return "编辑文本".L10N();
                case ReportStringId.UI_ReportRibbonControl_AddFieldToArea:
                    return "将字段添加到区域".L10N();
                case ReportStringId.UI_ReportRibbonControl_RunDesigner:
                    return "运行设计器...".L10N();
                case ReportStringId.UI_ReportRibbonControl_EditBindings:
                    return "编辑绑定...".L10N();
                case ReportStringId.UI_ReportRibbonControl_ConvertToExpression:
                    return "转换为表达式".L10N();
                case ReportStringId.UI_ReportRibbonControl_LoadReportTemplate:
                    return "加载报表模板...".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertiesPageItemCaption:
                    return "属性".L10N();
                case ReportStringId.UI_ReportRibbonControl_PageName_Bindings:
                    return "绑定".L10N();
                // The no-selection and multiple-selection texts exist twice, as one pair for
                // formatting rules and one for styles. The edit-dialog caption format after them
                // begins with a space and contains no slot, so any text placed in front of it
                // stays separated by that space.
                case ReportStringId.UI_FormattingRuleNoneSelectedText:
                    return "未选择格式规则".L10N();
                case ReportStringId.UI_FormattingRuleMultipleSelectedText:
                    return "您选择了多个格式规则".L10N();
                case ReportStringId.UI_ReportStylesheet_NoStyleSelectedText:
                    return "未选择任何样式".L10N();
                case ReportStringId.UI_ReportStylesheet_MultipleSelectText:
                    return "您选择了多个样式".L10N();
                case ReportStringId.UI_ReportStylesheet_EditDialogCaptionFormat:
                    return " 选定样式...".L10N();
                // The invalid-file-format text has no slot. The filter-style text that follows
                // starts with a space, so appending it to a name such as Title gives Title 样式.
                case ReportStringId.Msg_ReportStylesheetWrongFileFormat:
                    return "无效的文件格式".L10N();
                case ReportStringId.Msg_ReportStylesheetFilterStyle:
                    return " 样式".L10N();
                // In an OpenFileDialog or SaveFileDialog Filter, descriptions and patterns
                // alternate, separated by |. This string therefore yields two choices: 报表样式表文件
                // (*.repss) matching *.repss, and All files (*.*) matching every file. If it is
                // assigned to Filter, an odd number of |-separated parts would make the setter
                // throw ArgumentException.
                case ReportStringId.Msg_ReportStylesheetFilter:
                    return "报表样式表文件 (*.repss)|*.repss|All files (*.*)|*.*".L10N();
                // Column headers for the error window. Some contain \r\n, which puts their second
                // word on a new line, so the top-margin header shows 上 above 边距.
                case ReportStringId.Msg_ErrorWindow_Margins:
                    return "边距".L10N();
                case ReportStringId.Msg_ErrorWindow_Top:
                    return "上\r\n边距".L10N();
                case ReportStringId.Msg_ErrorWindow_Vertical:
                    return "垂直\r\n抛".L10N();
                case ReportStringId.Msg_ErrorWindow_Horizontal:
                    return "水平螺距".L10N();
                case ReportStringId.Msg_ErrorWindow_Width:
                    return "宽度".L10N();
                case ReportStringId.Msg_ErrorWindow_Height:
                    return "高度".L10N();
                case ReportStringId.Msg_ErrorWindow_Figure:
                    return "数字\r\n按下".L10N();
                // The crossing-count, description, line and column headers are single words. The
                // two status texts after them report that all scripts are valid, or explain that
                // the log is stale.
                case ReportStringId.Msg_ErrorWindow_Corssing:
                    return "交叉数".L10N();
                case ReportStringId.Msg_ErrorWindow_Description:
                    return "描述".L10N();
                case ReportStringId.Msg_ErrorWindow_Line:
                    return "线".L10N();
                case ReportStringId.Msg_ErrorWindow_Column:
                    return "列".L10N();
                case ReportStringId.Msg_ErrorWindow_Verification:
                    return "验证".L10N();
                case ReportStringId.Msg_ErrorWindow_CorrectAllScripts:
                    return "所有脚本都有效.".L10N();
                // The \r\n splits this into two sentences on separate lines: first that the error
                // log no longer matches the script because it changed after the last check, then
                // an instruction to click the verify button again. The button name sits in
                // full-width quotes, which need no escaping.
                case ReportStringId.Msg_ErrorWindow_FoundReferringButtonClick:
                    return "错误日志与实际脚本无关，因为脚本在上次验证后已被更改.\r\n再次单击“验证脚本”按钮以查看实际错误.".L10N();
                // The \" escapes produce literal ASCII double quotes around 验证 in the output. The
                // next case returns a parenthesized marker for new entries.
                case ReportStringId.Msg_ErrorWindow_VerifyReferringButtonClick:
                    return "单击 \"验证\" 检查脚本.".L10N();
                case ReportStringId.Msg_ErrorWindow_NewVersion:
                    return "(新增)".L10N();
                // Tab captions for the file text viewer: HTML view, preview, design and script.
                // HTML keeps its Latin letters.
                case ReportStringId.UI_FileTextViewer_TabCaption_Html:
                    return "HTML视图".L10N();
                case ReportStringId.UI_FileTextViewer_TabCaption_Preview:
                    return "预览".L10N();
                case ReportStringId.UI_FileTextViewer_TabCaption_Design:
                    return "设计".L10N();
                case ReportStringId.UI_FileTextViewer_TabCaption_Code:
                    return "脚本".L10N();
                // Under composite formatting {{ and }} print as single braces while {0} and {1}
                // are filled. String.Format(text, "Report1", "A4") gives Report1 { PaperKind: A4
                // }; replacing a doubled brace with a single one would make String.Format throw
                // FormatException.
                case ReportStringId.UI_CurrentDocument_String:
                    return "{0} {{ PaperKind: {1} }}".L10N();
                // Returns the English word Nothing rather than Chinese text, still through L10N().
                case ReportStringId.UI_NoSelection:
                    return "Nothing".L10N();
                // Two placeholder texts with no slots: one asks the user to drop controls into an
                // empty box to keep them together, the other says the PrintableComponent property
                // must be set in code before a Windows Forms control or link can be printed.
                case ReportStringId.Msg_EmptyBox:
                    return "在此处放置控件以将它们保持在一起".L10N();
                case ReportStringId.Msg_EmptyLink:
                    return "要打印Windows窗体控件或打印链接，请将其指定给代码中的PrintableComponent属性.".L10N();

                // From here each case and its return share one line. The layout has no effect on
                // behavior; each label still returns only its own literal. This block holds ribbon
                // group captions for file, edit, view, format, window, font, justify, align and
                // same-size.
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_File: return "文件".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Edit: return "编辑".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_View: return "视图".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Format: return "格式".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Window: return "窗口".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Font: return "字体".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Justify: return "调整".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Align: return "对齐".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_SameSize: return "尺寸相同".L10N();
                // Spacing, centering, command, toolbar and window group captions. The toolbar text
                // 工具栏 is returned for two different ids here, each through its own case.
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_HorizontalSpacing: return "水平间距".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_VerticalSpacing: return "垂直间距".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_CenterInForm: return "表格居中".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Command: return "命令".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_ToolBars: return "工具栏".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_Windows: return "窗户".L10N();
                // Tabbed-document, main-menu and the four toolbar-area captions, followed by the
                // status-bar and zoom-toolbar captions.
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_TabbedDocument: return "选项卡按钮".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_MainMenu: return "主菜单".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_ViewToolBars: return "工具栏".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_LayoutToolBar: return "布局工具栏".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_FormattingToolbar: return "格式化工具栏".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_StatusBar: return "状态栏".L10N();
                case ReportStringId.UI_RibbonCommandsPage_GroupCaption_ZoomToolbar: return "缩放工具栏".L10N();
                // Document commands: new, new by wizard, open, save, save as, save all and export,
                // followed by the MDI layout captions for tabbed, cascade and the two tile
                // directions.
                case ReportStringId.UI_ReportRibbonControl_NewDocumentCommand: return "新建".L10N();
                case ReportStringId.UI_ReportRibbonControl_NewByWizardDocumentCommand: return "新建向导...".L10N();
                case ReportStringId.UI_ReportRibbonControl_OpenDocumentCommand: return "打开...".L10N();
                case ReportStringId.UI_ReportRibbonControl_SaveDocumentCommand: return "保存".L10N();
                case ReportStringId.UI_ReportRibbonControl_SaveAsDocumentCommand: return "另存为...".L10N();
                case ReportStringId.UI_ReportRibbonControl_SaveAllDocumentCommand: return "全部保存".L10N();
                case ReportStringId.UI_ReportRibbonControl_ExportDocumentCommand: return "出口".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentMdi_TabbedCommand: return "选项卡式界面".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentMdi_CascadeCommand: return "级联".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentMdi_TileHorizontalCommand: return "水平标题".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentMdi_TileVerticalCommand: return "垂直标题".L10N();
                // Close and the clipboard commands, then select-all, undo and redo. The clipboard
                // and undo texts match the wording used by other ids, but each stays a separate
                // literal.
                case ReportStringId.UI_ReportRibbonControl_CloseDocumentCommand: return "关闭".L10N();
                case ReportStringId.UI_ReportRibbonControl_ClipboardCutCommand: return "剪切".L10N();
                case ReportStringId.UI_ReportRibbonControl_ClipboardCopyCommand: return "复制".L10N();
                case ReportStringId.UI_ReportRibbonControl_ClipboardPasteCommand: return "粘贴".L10N();
                case ReportStringId.UI_ReportRibbonControl_ClipboardDeleteCommand: return "删除".L10N();
                case ReportStringId.UI_ReportRibbonControl_Designer_SelectAllCommand: return "选择全部".L10N();
                case ReportStringId.UI_ReportRibbonControl_UndoCommand: return "撤消".L10N();
                case ReportStringId.UI_ReportRibbonControl_RedoCommand: return "重做".L10N();
                // The designer's color, font-style and text-alignment commands use very short
                // labels such as 左, 居中 and 右. These sit beside icons and have no slots.
                case ReportStringId.UI_ReportRibbonControl_DesignerForeColorCommand: return "前景色".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerBackColorCommand: return "背景色".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerFontBoldCommand: return "粗体".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerFontItalicCommand: return "斜体".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerFontUnderlineCommand: return "下划线".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerTextAlignLeftCommand: return "左".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerTextAlignCenterCommand: return "居中".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerTextAlignRightCommand: return "右".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerTextAlignJustifyCommand: return "调整".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerTextAlignTopLeftCommand: return "左".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerTextAlignMiddleLeftCommand: return "居中".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerTextAlignBottomLeftCommand: return "右".L10N();
                // Z-order, grid-align and same-size commands. Two size-both ids return different
                // texts: one a Chinese phrase, the other the English word Both.
                case ReportStringId.UI_ReportRibbonControl_DesignerBringToFrontCommand: return "置于顶层".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerSendToBackCommand: return "置于底层".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerAlignGridAlignCommand: return "网格".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerSizeWidthCommand: return "宽度".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerSizeBothCommand: return "大小相同".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerSizeGridAlignCommand: return "按网格调整大小".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerSizeHeightCommand: return "高".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerSizeBothCommand2: return "Both".L10N();
                // Horizontal-spacing commands come as four short verbs (make equal, increase,
                // decrease, remove), followed by horizontal and vertical centering.
                case ReportStringId.UI_ReportRibbonControl_DesignerHSpacingMakeEqualCommand: return "使相等".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerHSpacingIncreaseCommand: return "增加".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerHSpacingDecreaseCommand: return "减少".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerHSpacingRemoveCommand: return "移除".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerHCenterCommand: return "水平".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerVCenterCommand: return "垂直".L10N();
                // View commands for z-order and zoom, including zoom in and zoom out.
                case ReportStringId.UI_ReportRibbonControl_ViewBringToFrontCommand: return "置于顶层".L10N();
                case ReportStringId.UI_ReportRibbonControl_ViewSendToBackCommand: return "置于底层".L10N();
                case ReportStringId.UI_ReportRibbonControl_ViewZoomCommand: return "缩放".L10N();
                case ReportStringId.UI_ReportRibbonControl_ViewZoomInCommand: return "放大".L10N();
                case ReportStringId.UI_ReportRibbonControl_ViewZoomOutCommand: return "缩小".L10N();

                // Outside braces a percent sign is ordinary text, so String.Format(text, 150)
                // gives 缩放百分比: 150%. Only the {0} slot is replaced.
                case ReportStringId.UI_FpDesigner_StatusBarZoomPercentCaptionFormat: return "缩放百分比: {0}%".L10N();
                // Long descriptions for the document operations: new blank report, new report via
                // wizard, open, save, save under a new name and save all. Each is a full phrase
                // rather than the short caption used for the same command earlier.
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_NewDocument: return "新建空白报表".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_NewByWizardDocument: return "使用向导创建新报表".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_OpenDocument: return "打开报表".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_SaveDocument: return "保存报表".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_SaveAsDocument: return "使用新名称保存报表".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_SaveAllDocument: return "保存所有报表".L10N();
                // Both hotkey-description ids return plain text even though their names include
                // Template. No slot is present, so nothing is substituted.
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_CloseDesignerHotkeyDescriptionTemplate: return "关闭设计器".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentOperationCommands_CloseCurrentDocumentHotkeyDescriptionTemplate: return "关闭报表".L10N();
                // Descriptions for the MDI commands: switching between tabbed and windowed layout,
                // cascading documents so they overlap, and tiling them top to bottom or left to
                // right.
                case ReportStringId.UI_ReportRibbonControl_DocumentMdiCommands_TabbedInterface: return "在选项卡式和窗口MDI布局模式之间切换".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentMdiCommands_Cascade: return "将所有打开的文档层叠排列，使它们彼此重叠".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentMdiCommands_TileHorizontal: return "从上到下排列所有打开的文档".L10N();
                case ReportStringId.UI_ReportRibbonControl_DocumentMdiCommands_TileVertical: return "从左到右排列所有打开的文档".L10N();
                // Descriptions for the clipboard, select-all, undo and redo commands. Each
                // describes the effect on controls rather than naming the command.
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ClipboardCut: return "删除控件并将其复制到剪贴板".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ClipboardCopy: return "将控件复制到剪贴板".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ClipboardPaste: return "从剪贴板添加控件".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ClipboardDelete: return "删除控件".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_Designer_SelectAll: return "选择文档中的所有控件".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_Undo: return "撤消上一个操作".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_Redo: return "重做上一个操作".L10N();
                // Descriptions for color, font style and text alignment of the selected controls.
                // The alignment texts speak about the control's text, while the align commands
                // after them speak about the position of the controls themselves.
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerForeColor: return "设置控件的前景色".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerBackColor: return "设置控件的背景色".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerFontBold: return "字体加粗".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerFontItalic: return "字体斜体".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerFontUnderline: return "下划线字体".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerTextAlignLeft: return "将控件的文本向左对齐".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerTextAlignCenter: return "将控件的文本居中对齐".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerTextAlignRight: return "将控件的文本向右对齐".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerTextAlignTopLeft: return "对齐控件的文本".L10N();
                // Control-alignment descriptions cover left, vertical center, right, top,
                // horizontal center, bottom and grid. The sizing descriptions that follow cover
                // same width, grid size, same height and same size.
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerAlignLeft: return "左对齐所选控件".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerAlignMiddleLeft: return "垂直对齐选定控件的中心".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerAlignRight: return "右对齐所选控件".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerAlignTopLeft: return "对齐所选控件的顶部".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerAlignCenter: return "水平对齐所选控件的中心".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerAlignBottom: return "对齐所选控件的底部".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerAlignGridAlign: return "将选定控件的位置与网格对齐".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerSizeWidth: return "使选定的控件具有相同的宽度".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerSizeGridAlign: return "根据网格调整选定控件的大小".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerSizeHeight: return "使所选控件具有相同的高度".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerSizeBoth: return "使所选控件大小相同".L10N();
                // Spacing descriptions: make equal, increase, decrease and remove the gap between
                // selected controls, then centering inside the band horizontally and vertically.
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerHSpacingMakeEqual: return "使选定控件之间的间距相等".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerHSpacingIncrease: return "增大选定控件之间的间距".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerHSpacingDecrease: return "减小选定控件之间的间距".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerHSpacingRemove: return "删除选定控件之间的间距".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerHCenter: return "在带区内水平居中选定控件".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_DesignerVCenter: return "在标注栏中垂直居中选定控件".L10N();
                // Z-order and zoom descriptions. The zoom text invites the user to pick or type a
                // zoom factor.
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ViewBringToFront: return "将所选控件置于最前面".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ViewSendToBack: return "将所选控件移到后面".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ViewZoom: return "选择或输入缩放系数".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ViewZoomIn: return "放大设计表面".L10N();
                case ReportStringId.UI_ReportRibbonControl_DesignerCommands_ViewZoomOut: return "缩小设计表面".L10N();
                // Three {0} texts for window names. The first puts a space between 显示 and the
                // slot, the second embeds the slot without spaces before 窗口, and the third names a
                // tab to switch to. With Field List the first gives 隐藏或显示 Field List.
                case ReportStringId.UI_ReportRibbonControl_ViewCommands_OpenForm: return "隐藏或显示 {0}".L10N();
                case ReportStringId.UI_ReportRibbonControl_ViewCommands_ToggleForm: return "隐藏或显示{0}窗口".L10N();
                case ReportStringId.UI_ReportRibbonControl_ViewCommands_WindowListFormat: return "切换到{0}选项卡".L10N();
                // The null representation is a parenthesized 未设置. The expression-suffix text
                // places a space between {0} and 表达式, so formatting with Text gives Text 表达式.
                case ReportStringId.UI_TextDrawToolbox_TextBox_ValueNullRepresentation: return "(未设置)".L10N();
                case ReportStringId.UI_TextDrawToolbox_TextBox_ExpressionSuffixes: return "{0} 表达式".L10N();
                // Property-category names (appearance, behavior, data, page settings, design,
                // others) followed by the favorites title and its two hints. None has a slot.
                case ReportStringId.UI_ReportRibbonControl_PropertyCategory_Appearance: return "外观".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyCategory_Behavior: return "行为".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyCategory_Data: return "数据".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyCategory_PageSettings: return "页面设置".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyCategory_Design: return "属性".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyCategory_Others: return "其他".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyFavorities_Title: return "收藏夹".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyFavorities_HatInfo: return "右键单击可编辑控件的收藏夹属性列表".L10N();
                case ReportStringId.UI_ReportRibbonControl_PropertyFavorities_Nothing: return "未为此报表控件指定收藏夹属性.".L10N();
                // A file-dialog filter with two slots, one inside the description and one inside
                // the pattern. Formatting with .abc and .abc gives 报表文件 (*.abc)|*.abc|All Files
                // (*.*)|*.*, which offers two choices. Any argument containing | would split the
                // filter into extra parts.
                case ReportStringId.Msg_ReportFilter: return "报表文件 (*{0})|*{1}|All Files (*.*)|*.*".L10N();
                // Root and default names, followed by captions for editors and panels: data field,
                // add data source, grouping and sorting, script errors, report library, report
                // explorer, components, formatting rules and styles.
                case ReportStringId.UI_FieldList_RootItemName: return "字段列表".L10N();
                case ReportStringId.UI_Designer_FileName: return "默认".L10N();
                case ReportStringId.UI_DataFieldEditor_CaptionText: return "项目对象".L10N();
                case ReportStringId.UI_DataFieldEditor_CaptionWizardText: return "添加新数据源".L10N();
                case ReportStringId.UI_SortingEditor_CaptionText: return "分组和排序".L10N();
                case ReportStringId.UI_ErrorWindow_Caption: return "脚本错误".L10N();
                case ReportStringId.UI_ReportLibrary_Caption: return "报表库".L10N();
                case ReportStringId.UI_ReportExplorer_Caption: return "报表资源管理器".L10N();
                case ReportStringId.UI_ReportComponents_Caption: return "组件".L10N();
                case ReportStringId.UI_ReportFormattingRules_Caption: return "格式规则".L10N();
                case ReportStringId.UI_ReportStylesheet_Caption: return "样式".L10N();
                // Default report name, properties tab and toolbox caption, then pivot-grid,
                // mail-merge and expression-editor captions. The Rtf and Html variants keep those
                // acronyms in Latin letters.
                case ReportStringId.UI_ReportRunDesigner_Basic_Report: return "默认".L10N();
                case ReportStringId.UI_ReportRunDesigner_BasicTabCaption_Properties: return "属性".L10N();
                case ReportStringId.UI_ReportToolbox_Caption: return "工具箱".L10N();
                case ReportStringId.UI_PivotGridShowRunDesignerActionCaption: return "摘要运行".L10N();
                case ReportStringId.UI_PivotGridSummaryFunctionActionCaption: return "摘要函数".L10N();
                case ReportStringId.UI_MailMergeEditorActionCaption: return "邮件合并".L10N();
                case ReportStringId.UI_ExpressionEditor_CaptionText: return "表达式".L10N();
                case ReportStringId.UI_ExpressionEditor_RtfCureTextCaption: return "Rtf表达式".L10N();
                case ReportStringId.UI_ExpressionEditor_HtmlCureTextCaption: return "Html表达式".L10N();
                // Data-binding captions (plain, Rtf and Html), format string, checking, preview
                // row count and the English word Bands, followed by band height and the
                // multi-column settings.
                case ReportStringId.UI_ExpressionEditor_CaptionDataBinding: return "数据绑定".L10N();
                case ReportStringId.UI_ExpressionEditor_RtfCureDataBindingCaption: return "Rtf数据绑定".L10N();
                case ReportStringId.UI_ExpressionEditor_HtmlCureDataBindingCaption: return "Html数据绑定".L10N();
                case ReportStringId.UI_ExpressionEditor_FormatString: return "格式化字符串".L10N();
                case ReportStringId.UI_ExpressionEditor_Checking: return "检查".L10N();
                case ReportStringId.UI_PreviewRowCount: return "预览行计数".L10N();
                case ReportStringId.UI_Report_Bands: return "Bands".L10N();
                case ReportStringId.UI_Band_Height: return "高度".L10N();
                case ReportStringId.UI_MultiColumn_Mode: return "多列模式".L10N();
                case ReportStringId.UI_MultiColumn_Count: return "列计数".L10N();
                case ReportStringId.UI_MultiColumn_Width: return "列宽".L10N();
                case ReportStringId.UI_MultiColumn_Spacing: return "列间距".L10N();
                case ReportStringId.UI_MultiColumn_Layout: return "多列布局".L10N();
                // The quick-actions header comes next. The panel caption format joins two slots
                // with one space, so formatting with Label and label1 gives Label label1.
                case ReportStringId.UI_ReportToolbox_FieldsArea: return "新字段的字段区域".L10N();
                case ReportStringId.UI_QuickActions_Header: return "任务".L10N();
                case ReportStringId.UI_PanelCaptionFormat: return "{0} {1}".L10N();
                // Designer and toolbox titles, the HTML view caption, a processing text ending in
                // an ellipsis, and the English word Done for the finish button.
                case ReportStringId.UI_ReportDesigner_Title: return "报表设计器".L10N();
                case ReportStringId.UI_ReportToolboxBase_Title: return "工具箱".L10N();
                case ReportStringId.UI_FpViewer_HtmlViewCaption: return "HTML视图".L10N();
                case ReportStringId.UI_ReportCreationImages_Processing: return "加工...".L10N();
                case ReportStringId.UI_Designer_DoneButtonText: return "Done".L10N();

                // Home tab name in English, followed by its view, layout and script groups and the
                // page, layout, designer, format and text group labels.
                case ReportStringId.UI_RibbonTabHome_Name: return "Home".L10N();
                case ReportStringId.UI_RibbonTabHome_Group_View: return "视图".L10N();
                case ReportStringId.UI_RibbonTabHome_Group_Layout: return "布局".L10N();
                case ReportStringId.UI_RibbonTabHome_Group_Code: return "脚本".L10N();
                case ReportStringId.UI_FpDesigner_PageLabel: return "页".L10N();
                case ReportStringId.UI_FpDesigner_LayoutLabel: return "布局".L10N();
                case ReportStringId.UI_FpDesigner_DesignerGroup: return "设计器".L10N();
                case ReportStringId.UI_FpDesigner_Format: return "格式".L10N();
                case ReportStringId.UI_FpDesigner_TextGroup: return "文本".L10N();
                // Contextual tool tab captions for text, tables, charts, gauges, barcodes,
                // cross-band controls, sparklines and shapes, followed by the report tab.
                case ReportStringId.UI_RibbonTabView_Name: return "视图".L10N();
                case ReportStringId.UI_FpStudio_TextToolsTab_Caption: return "文本工具".L10N();
                case ReportStringId.UI_FpStudio_TableToolsTab_Caption: return "表格工具".L10N();
                case ReportStringId.UI_FpStudio_PieChartToolsTab_Caption: return "图表工具".L10N();
                case ReportStringId.UI_FpStudio_XYChartToolsTab_Caption: return "轴网工具".L10N();
                case ReportStringId.UI_FpStudio_GaugeToolsTab_Caption: return "量具".L10N();
                case ReportStringId.UI_FpStudio_BarcodeToolsTab_Caption: return "条形码工具".L10N();
                case ReportStringId.UI_FpStudio_CrossBandToolsTab_Caption: return "字符梳工具".L10N();
                case ReportStringId.UI_FpStudio_SparklinesToolsTab_Caption: return "迷你图工具".L10N();
                case ReportStringId.UI_FpStudio_ShapeToolsTab_Caption: return "形状工具".L10N();
                case ReportStringId.UI_FpStudio_ReportTab_Caption: return "报告".L10N();
                // Group captions on the report tab: editing, fonts, alignment, borders, styles and
                // sizes. The sizes id returns the same text as the alignment id, each from its own
                // case.
                case ReportStringId.UI_FpStudio_ReportTab_Group_Editing: return "编辑".L10N();
                case ReportStringId.UI_FpStudio_ReportTab_Group_Fonts: return "字体".L10N();
                case ReportStringId.UI_FpStudio_ReportTab_Group_Alignment: return "对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportTab_Group_Borders: return "边界".L10N();
                case ReportStringId.UI_FpStudio_ReportTab_Group_Styles: return "样式".L10N();
                case ReportStringId.UI_FpStudio_ReportTab_Group_Sizes: return "对齐".L10N();
                // Arrange tab and its groups, page setup, then the view tab with its groups. Each
                // caption is a fixed word or phrase.
                case ReportStringId.UI_FpStudio_ArrangeTab_Caption: return "布局".L10N();
                case ReportStringId.UI_FpStudio_ArrangeTab_Group_Layout: return "布局".L10N();
                case ReportStringId.UI_FpStudio_ArrangeTab_Group_ControlsLayout: return "排列".L10N();
                case ReportStringId.UI_FpStudio_ArrangeTab_Group_Arrange: return "安排".L10N();
                case ReportStringId.UI_FpStudio_ArrangeTab_Group_Snaplines: return "行为".L10N();
                case ReportStringId.UI_FpStudio_PageSetupTab_Caption: return "页面设置".L10N();
                case ReportStringId.UI_FpStudio_ViewTab_Caption: return "外观".L10N();
                case ReportStringId.UI_FpStudio_ViewTab_Group_Appearance: return "设计".L10N();
                case ReportStringId.UI_FpStudio_ViewTab_Group_Options: return "显示".L10N();
                case ReportStringId.UI_FpStudio_ViewTab_Group_PageSetup: return "折断".L10N();
                case ReportStringId.UI_FpStudio_ViewTab_Group_Zoom: return "缩放".L10N();
                case ReportStringId.UI_FpStudio_ViewTab_Group_TabbedDocument: return "视图".L10N();
                // Script-tab caption and its navigation group, then the table-tools layout groups.
                // Each group id returns its own literal.
                case ReportStringId.UI_FpStudio_CodeTab_Caption: return "脚本".L10N();
                case ReportStringId.UI_FpStudio_CodeTab_Group_NavigationAndSearch: return "导航".L10N();
                case ReportStringId.UI_FpStudio_TableToolsLayoutTab_Group_Selection: return "选择".L10N();
                case ReportStringId.UI_FpStudio_TableToolsLayoutTab_Group_InsertDelete: return "插入".L10N();
                case ReportStringId.UI_FpStudio_TableToolsLayoutTab_Group_CellSize: return "删除".L10N();
                case ReportStringId.UI_FpStudio_TableToolsLayoutTab_Group_Distribute: return "单元格大小".L10N();
                case ReportStringId.UI_FpStudio_TableToolsLayoutTab_Group_Merge: return "分布".L10N();
                // Clipboard and merge groups for tables, chart data, series and annotation groups,
                // gauge theme, sparkline appearance and pivot-grid groups, then the barcode
                // print-options and Symbology captions.
                case ReportStringId.UI_FpStudio_TableTools_Clipboard: return "剪贴板".L10N();
                case ReportStringId.UI_FpStudio_TableTools_Group_Merge: return "合并".L10N();
                case ReportStringId.UI_FpStudio_PieChartTools_Group_Data: return "数据".L10N();
                case ReportStringId.UI_FpStudio_PieChartTools_Group_Series: return "图表".L10N();
                case ReportStringId.UI_FpStudio_XYChartTools_Group_Series: return "系列".L10N();
                case ReportStringId.UI_FpStudio_PieChartTools_Group_Annotations: return "注释".L10N();
                case ReportStringId.UI_FpStudio_GaugeTools_Group_Theme: return "主题".L10N();
                case ReportStringId.UI_FpStudio_SparklineToolsDesign_Group_Appearance: return "迷你图".L10N();
                case ReportStringId.UI_FpStudio_PivotGridTools_Group_PivotGrid: return "轴网".L10N();
                case ReportStringId.UI_FpStudio_PivotGridTools_Group_Data: return "字段".L10N();
                case ReportStringId.UI_FpStudio_BarcodeTools_Group_PrintOptions: return "打印选项".L10N();
                case ReportStringId.UI_FpStudio_BarcodeTools_Group_Symbology: return "Symbology".L10N();
                // Report-document alignment commands: grid, left, center, right, top, middle and
                // bottom. These match the more-options captions earlier but are separate literals.
                case ReportStringId.UI_FpStudio_ReportDocument_GridAlign: return "对齐网格".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignLeft: return "左对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignCenter: return "居中对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignRight: return "右对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignTopLeft: return "顶端对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignMiddleLeft: return "中间对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignBottomLeft: return "底部对齐".L10N();
                // Report-document sizing and adjust-to-container captions, followed by the
                // horizontal and vertical spacing sets of four.
                case ReportStringId.UI_FpStudio_ReportDocument_SameSize_Width: return "使宽度相同".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_SameSize_GridAlign: return "调整网格边界".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_SameSize_AdjustToContainer: return "将边界调整到容器".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_SameSize_Height: return "使高度相同".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_SameSize_Both: return "使大小相同".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_HSpacing_MakeEqual: return "使水平间距相等".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_HSpacing_Increase: return "增加水平间距".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_HSpacing_Decrease: return "减小水平间距".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_HSpacing_Remove: return "删除水平间距".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_VSpacing_MakeEqual: return "使垂直间距相等".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_VSpacing_Increase: return "增加垂直间距".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_VSpacing_Decrease: return "减小垂直间距".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_VSpacing_Remove: return "移除垂直间距".L10N();
                // Centering, z-order, font style including strikeout, and fore and back color
                // captions for the report document.
                case ReportStringId.UI_FpStudio_ReportDocument_CenterInForm_HCenter: return "水平居中".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_CenterInForm_VCenter: return "垂直居中".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BringToFront: return "置于顶部".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_SendToBack: return "置于底层".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_FontBold: return "粗体".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_FontItalic: return "斜体".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_FontUnderline: return "下划线".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_FontStrikeout: return "删除线".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_ForeColor: return "前景色".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BackColor: return "背景色".L10N();
                // Text-justify captions name the text explicitly (文本左对齐 and so on), unlike the
                // shorter alignment captions above them.
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignLeftJustify: return "文本左对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignCenterJustify: return "文本居中对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignRightJustify: return "文本右对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignJustify: return "调整".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignTopLeftJustify: return "文本顶端对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignMiddleLeftJustify: return "文本中间对齐".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_TextAlignBottomLeftJustify: return "文本底端对齐".L10N();
                // Border captions: all, none, each side, color, width and dash style.
                case ReportStringId.UI_FpStudio_ReportDocument_BorderAll: return "所有边界".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderNone: return "无边框".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderLeft: return "左边框".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderTop: return "顶部边框".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderRight: return "右边框".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderBottom: return "下边框".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderColor: return "边框颜色".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderWidth: return "边框宽度".L10N();
                case ReportStringId.UI_FpStudio_ReportDocument_BorderStyle: return "边框短划线样式".L10N();
                // Ribbon command captions for new, wizard, open, save, save as and save all, then
                // the editing commands. Ellipses mark the commands that lead to a dialog.
                case ReportStringId.UI_FpRibbon_Command_New_Document_Simple: return "新建报表".L10N();
                case ReportStringId.UI_FpRibbon_Command_New_Document_Buildin: return "通过向导新建报表...".L10N();
                case ReportStringId.UI_FpRibbon_Command_New_Document_Open: return "打开...".L10N();
                case ReportStringId.UI_FpRibbon_Command_New_Document_Save: return "保存".L10N();
                case ReportStringId.UI_FpRibbon_Command_New_Document_SaveAs: return "另存为...".L10N();
                case ReportStringId.UI_FpRibbon_Command_New_Document_SaveAll: return "保存所有".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Cut: return "剪切".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Copy: return "复制".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Paste: return "粘贴".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Undo: return "撤消".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Redo: return "重做".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Edit: return "编辑".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Close: return "关闭".L10N();

                // Extract-style caption, then the two theme captions for light and dark, and the
                // zoom commands.
                case ReportStringId.UI_FpRibbon_Command_Style_Extract: return "提取样式".L10N();

                case ReportStringId.UI_FpRibbon_Command_Snaplines_Theme: return "平光".L10N();
                case ReportStringId.UI_FpRibbon_Command_Snaplines_Theme2: return "平暗".L10N();

                case ReportStringId.UI_FpRibbon_Command_Zoom_Zoom: return "缩放".L10N();
                case ReportStringId.UI_FpRibbon_Command_Zoom_In: return "放大".L10N();
                case ReportStringId.UI_FpRibbon_Command_Zoom_Out: return "缩小".L10N();

                // The accuracy caption ends in an ASCII colon with no following space. Windows and
                // Home stay in English; the script, navigation and search commands follow.
                case ReportStringId.UI_FpRibbon_Command_Editing_Accuracy: return "准确:".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Windows: return "Windows".L10N();
                case ReportStringId.UI_FpRibbon_Command_Code_Show: return "脚本".L10N();
                case ReportStringId.UI_FpRibbon_Command_Editing_Home: return "Home".L10N();
                case ReportStringId.UI_FpRibbon_Command_Navigation_Back: return "返回".L10N();
                case ReportStringId.UI_FpRibbon_Command_Navigation_Next: return "前进".L10N();
                case ReportStringId.UI_FpRibbon_Command_Navigation_Refresh: return "刷新".L10N();
                case ReportStringId.UI_FpRibbon_Command_Navigation_Search: return "查找".L10N();

                // View-switch captions for design, preview and script, then the verify command.
                case ReportStringId.UI_FpRibbon_Command_View_ViewReport: return "设计".L10N();
                case ReportStringId.UI_FpRibbon_Command_View_ViewPreview: return "预览".L10N();
                case ReportStringId.UI_FpRibbon_Command_View_ViewSource: return "脚本".L10N();

                case ReportStringId.UI_FpRibbon_Command_Code_Verify: return "验证".L10N();

                // Data commands add a data source, a calculated field or a parameter. The options
                // toggles cover watermark, grid lines, grid snapping and snaplines.
                case ReportStringId.UI_FpRibbon_Command_Data_AddDataSource: return "添加数据源".L10N();
                case ReportStringId.UI_FpRibbon_Command_Data_AddCalculatedField: return "添加计算字段".L10N();
                case ReportStringId.UI_FpRibbon_Command_Data_AddParameter: return "添加参数".L10N();
                case ReportStringId.UI_FpRibbon_Command_Options_ShowWatermark: return "水印".L10N();
                case ReportStringId.UI_FpRibbon_Command_Options_ShowGridLines: return "网格线".L10N();
                case ReportStringId.UI_FpRibbon_Command_Options_GridAlign: return "对齐网格".L10N();
                case ReportStringId.UI_FpRibbon_Command_Options_Snaplines: return "对齐线".L10N();
                // Two page-setup ids return the same word 尺寸, each through its own case.
                // Orientation, margins, page color, watermark and the printing and export warning
                // captions follow.
                case ReportStringId.UI_FpRibbon_Command_PageSetup_Layout: return "尺寸".L10N();
                case ReportStringId.UI_FpRibbon_Command_PageSetup_SizaAndMargins_Size: return "尺寸".L10N();
                case ReportStringId.UI_FpRibbon_Command_PageSetup_SizaAndMargins_Orientation: return "方向".L10N();
                case ReportStringId.UI_FpRibbon_Command_PageSetup_SizaAndMargins_Margins: return "边距".L10N();
                case ReportStringId.UI_FpRibbon_Command_PageSetup_Appearance: return "页面颜色".L10N();
                case ReportStringId.UI_FpRibbon_Command_PageSetup_Watermark: return "水印".L10N();
                case ReportStringId.UI_FpRibbon_Command_Warnings_Printing: return "打印警告".L10N();
                case ReportStringId.UI_FpRibbon_Command_Warnings_Export: return "导出警告".L10N();
                // Contextual table captions. Several nouns such as 表, 行 and 列 repeat under
                // different ids, for example Table and Table2, with identical text in each case.
                case ReportStringId.UI_FpRibbonContext_Table: return "表".L10N();
                case ReportStringId.UI_FpRibbonContext_Row: return "行".L10N();
                case ReportStringId.UI_FpRibbonContext_Column: return "列".L10N();
                case ReportStringId.UI_FpRibbonContext_RowAbove: return "行上面".L10N();
                case ReportStringId.UI_FpRibbonContext_RowBelow: return "行下面".L10N();
                case ReportStringId.UI_FpRibbonContext_ColumnLeft: return "列左边".L10N();
                case ReportStringId.UI_FpRibbonContext_ColumnRight: return "列右边".L10N();
                case ReportStringId.UI_FpRibbonContext_Cell: return "单元格".L10N();
                case ReportStringId.UI_FpRibbonContext_Rows: return "行".L10N();
                case ReportStringId.UI_FpRibbonContext_Columns: return "列".L10N();
                case ReportStringId.UI_FpRibbonContext_Table2: return "表".L10N();
                case ReportStringId.UI_FpRibbonContext_Rows2: return "行".L10N();
                case ReportStringId.UI_FpRibbonContext_Columns2: return "列".L10N();
                // Merge and unmerge cell captions, then the pivot-grid designer, data source,
                // field and line-visibility captions.
                case ReportStringId.UI_FpRibbonContext_Merge: return "合并单元格".L10N();
                case ReportStringId.UI_FpRibbonContext_Unmerge: return "拆分单元格".L10N();
                case ReportStringId.UI_FpRibbonContext_RunPivotGridDesigner: return "运行设计器".L10N();
                case ReportStringId.UI_FpRibbonContext_ChooseReportDataSource: return "添加数据源".L10N();
                case ReportStringId.UI_FpRibbonContext_PivotGridAddField: return "添加字段".L10N();
                case ReportStringId.UI_FpRibbonContext_PivotGridRemoveField: return "移除字段".L10N();
                case ReportStringId.UI_FpRibbonContext_ShowVerticalLines: return "垂直线".L10N();
                case ReportStringId.UI_FpRibbonContext_ShowHorizontalLines: return "水平线".L10N();
                // Pivot-grid header toggles: filter header, data header, column and row headers,
                // and column or row areas on every page.
                case ReportStringId.UI_FpRibbonContext_ShowFilterHeader: return "过滤器头".L10N();
                case ReportStringId.UI_FpRibbonContext_ShowDataHeader: return "数据头".L10N();
                case ReportStringId.UI_FpRibbonContext_ShowColumnHeader: return "列标题".L10N();
                case ReportStringId.UI_FpRibbonContext_ShowRowHeader: return "行标题".L10N();
                case ReportStringId.UI_FpRibbonContext_ShowColumnHeaders: return "每页的列区域".L10N();
                case ReportStringId.UI_FpRibbonContext_ShowRowHeaders: return "每页的行区域".L10N();
                // Chart commands: designer, data source, load and save (which end in ellipses),
                // then series-type captions. Some series types return English text such as Bar,
                // Pie and Doughnut, Radar and Polar, through the same L10N() call.
                case ReportStringId.UI_FpRibbonContext_RunPivotChartDesigner: return "运行设计器".L10N();
                case ReportStringId.UI_FpRibbonContext_ChooseReportDataSource2: return "添加数据源".L10N();
                case ReportStringId.UI_FpRibbonContext_LoadXml: return "装载...".L10N();
                case ReportStringId.UI_FpRibbonContext_SaveXml: return "保存...".L10N();
                case ReportStringId.UI_FpRibbonContext_Bar: return "Bar".L10N();
                case ReportStringId.UI_FpRibbonContext_Line: return "线".L10N();
                case ReportStringId.UI_FpRibbonContext_Area: return "区域".L10N();
                case ReportStringId.UI_FpRibbonContext_Range: return "范围".L10N();
                case ReportStringId.UI_FpRibbonContext_PieAndDoughnut: return "Pie and Doughnut".L10N();
                case ReportStringId.UI_FpRibbonContext_RadarAndPolar: return "Radar and Polar".L10N();
                // Other-series and remove-series captions, annotation commands, chart appearance,
                // palette and image type, then the barcode and sparkline captions.
                case ReportStringId.UI_FpRibbonContext_OtherSeries: return "其他系列".L10N();
                case ReportStringId.UI_FpRibbonContext_RemoveSeries: return "删除系列".L10N();
                case ReportStringId.UI_FpRibbonContext_AddTextAnnotation: return "添加文本批注".L10N();
                case ReportStringId.UI_FpRibbonContext_AddImageAnnotation: return "添加图像批注".L10N();
                case ReportStringId.UI_FpRibbonContext_ClearAnnotations: return "删除批注".L10N();
                case ReportStringId.UI_FpRibbonContext_ChartAppearance: return "外观".L10N();
                case ReportStringId.UI_FpRibbonContext_ChartPalette: return "调色板".L10N();
                case ReportStringId.UI_FpRibbonContext_ChartImageType: return "图像类型".L10N();
                case ReportStringId.UI_FpRibbonContext_BarcodeAutoModule: return "自动模块".L10N();
                case ReportStringId.UI_FpRibbonContext_BarcodeShowText: return "显示文本".L10N();
                case ReportStringId.UI_FpRibbonContext_BarcodeSymbology: return "Symbology".L10N();
                case ReportStringId.UI_FpRibbonContext_SparklineImageType: return "图像类型".L10N();
                case ReportStringId.UI_FpRibbonContext_SparklinesDataSource: return "添加数据源".L10N();
                // Image-type and image-sizing captions, followed by word wrap and the can-shrink
                // and can-grow toggles.
                case ReportStringId.UI_FpRibbonContext_GaugeImageType: return "图像类型".L10N();
                case ReportStringId.UI_FpRibbonContext_ImageStyleStretch: return "拉伸".L10N();
                case ReportStringId.UI_FpRibbonContext_ImageStyleFitToWidth: return "自适应宽度".L10N();
                case ReportStringId.UI_FpRibbonContext_WordWrap: return "自动换行".L10N();
                case ReportStringId.UI_FpRibbonContext_CanShrink: return "可以收缩".L10N();
                case ReportStringId.UI_FpRibbonContext_CanGrow: return "可以扩大".L10N();
                // Adjust and size-to-fit captions. The four control-metric labels that follow end
                // in a colon and a space, so appending 120 to the width label gives 宽度: 120.
                case ReportStringId.UI_FpRibbonContext_AdjustTextBoundsToText: return "调整文本边界".L10N();
                case ReportStringId.UI_FpRibbonContext_AdjustTextToBounds: return "将文本调整到边界".L10N();
                case ReportStringId.UI_FpRibbonContext_SizeToFitHorz: return "自适应宽度".L10N();
                case ReportStringId.UI_FpRibbonContext_SizeToFitVert: return "自适应高度".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlWidth: return "宽度: ".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlHeight: return "高度: ".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlVSpacing: return "垂直间距: ".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlHSpacing: return "水平间距: ".L10N();
                // Page-setup commands for custom margins and more paper sizes end in ellipses. The
                // cut, copy and paste captions repeat the clipboard wording under page-setup ids.
                case ReportStringId.UI_FpRibbonMarginsCustomizeCommand: return "自定义页边距...".L10N();
                case ReportStringId.UI_FpRibbonPaperSizeMoreCommand: return "更多纸张尺寸...".L10N();
                case ReportStringId.UI_FpRibbonPageSetupAppearanceCutCommand: return "剪切".L10N();
                case ReportStringId.UI_FpRibbonPageSetupAppearanceCopyCommand: return "复制".L10N();
                case ReportStringId.UI_FpRibbonPageSetupAppearancePasteCommand: return "粘贴".L10N();
                // Validation captions: a category name, then control and event labels ending in
                // colon and space, and the empty-gallery text for background images.
                case ReportStringId.UI_FpRibbonRuntimeValidationCategory: return "验证".L10N();
                case ReportStringId.UI_FpRibbonRuntimeValidationControl: return "控件: ".L10N();
                case ReportStringId.UI_FpRibbonRuntimeValidationEvent: return "事件: ".L10N();
                case ReportStringId.UI_FpRibbonPageSetupAppearance_BackgroundImageDropDownButtonEmptyText: return "没有可用的样式.".L10N();
                // Contextual alignment captions (grid, left, center, right, top, middle, bottom)
                // and the sizing captions after them.
                case ReportStringId.UI_FpRibbonContext_ControlGridAlign: return "对齐网格".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignLeft: return "左对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignCenter: return "居中对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignRight: return "右对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignTopLeft: return "顶端对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignMiddleLeft: return "中间对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignBottomLeft: return "底部对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlSizeWidth: return "使宽度相同".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlAdjustGrid: return "按网格调整大小".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlSizeHeight: return "使高度相同".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlSizeBoth: return "使大小相同".L10N();
                // Contextual spacing sets for horizontal and vertical (make equal, increase,
                // decrease, remove), then centering.
                case ReportStringId.UI_FpRibbonContext_ControlHSpacingMakeEqual: return "使水平间距相等".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlHSpacingIncrease: return "增加水平间距".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlHSpacingDecrease: return "减小水平间距".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlHSpacingRemove: return "移除水平间距".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlVSpacingMakeEqual: return "使垂直间距相等".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlVSpacingIncrease: return "增加垂直间距".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlVSpacingDecrease: return "减小垂直间距".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlVSpacingRemove: return "移除垂直间距".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlHCenter: return "水平居中".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlVCenter: return "垂直居中".L10N();
                // Adjust captions for bounds-to-text, bounds-to-container and text-to-bounds, then
                // z-order and the two snapping toggles.
                case ReportStringId.UI_FpRibbonContext_ControlAdjustBoundsToText: return "调整文本边界".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlAdjustBoundsToContainer: return "将边界调整到容器".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlAdjustTextToBounds: return "将文本调整到边界".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBringToFront: return "置于顶层".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlSendToBack: return "置于底层".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlSnapToGrid: return "对齐网格".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlSnapToSnaplines: return "对齐线".L10N();
                // Page-setup tooltips for margins, page color, page size, watermark and
                // orientation, written as full phrases.
                case ReportStringId.UI_FpRibbonContext_PageMargins: return "调整页边距".L10N();
                case ReportStringId.UI_FpRibbonContext_PageColor: return "选择页面颜色".L10N();
                case ReportStringId.UI_FpRibbonContext_PageSize: return "选择页面大小".L10N();
                case ReportStringId.UI_FpRibbonContext_PageWatermark: return "图片水印添加器".L10N();
                case ReportStringId.UI_FpRibbonContext_PageOrientation: return "更改页面方向".L10N();
                // Contextual font captions including strikeout, and fore and back color.
                case ReportStringId.UI_FpRibbonContext_ControlFontBold: return "粗体".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlFontItalic: return "斜体".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlFontUnderline: return "下划线".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlFontStrikeout: return "删除线".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlFontForeColor: return "前景色".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlFontBackColor: return "背景色".L10N();
                // Text-justify captions. Most are Chinese phrases; the justify id returns the
                // English word Justify.
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignLeftJustify: return "文本左对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignCenterJustify: return "文本居中对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignRightJustify: return "文本右对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignJustify: return "Justify".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignTopLeftJustify: return "文本顶端对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignMiddleLeftJustify: return "文本中间对齐".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlTextAlignBottomLeftJustify: return "文本底部对齐".L10N();
                // Contextual border captions for all, none, each side, color, width and dash
                // style, followed by extract style.
                case ReportStringId.UI_FpRibbonContext_ControlBorderAll: return "所有边框".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderNone: return "无[框".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderLeft: return "左边框".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderTop: return "上边框".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderRight: return "右边框".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderBottom: return "下边框".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderColor: return "边框颜色".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderWidth: return "边框宽度".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlBorderStyle: return "边框短划线样式".L10N();
                case ReportStringId.UI_FpRibbonContext_ControlExtractStyle: return "提取样式".L10N();
                // Studio ribbon button captions begin here: script, print preview, report
                // designer, add data source, add parameter and add calculated field.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Code_Caption: return "脚本".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Preview_Caption: return "打印预览".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Designer_Caption: return "报表设计器".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DataSource_Caption: return "添加数据源".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_NewParameter_Caption: return "添加参数".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_NewCalculatedField_Caption: return "添加计算字段".L10N();
                // Warning, watermark and grid-line toggles, then table-selection captions for
                // table, row and column.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunPrintingWarnings_Caption: return "显示打印警告".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunExportingWarnings_Caption: return "显示导出警告".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowWatermark_Caption: return "显示水印".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowGrid_Caption: return "显示网格线".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SelectTable_Caption: return "选择表".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SelectRow_Caption: return "选择行".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SelectColumn_Caption: return "选择列".L10N();
                // Table insert and delete captions. The insert captions name the direction (above,
                // below, left, right); the delete captions name cell, row, column or table.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertRowAbove_Caption: return "在上面插入行".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertRowBelow_Caption: return "在下面插入行".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertColumnToLeft_Caption: return "列左边插入".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertColumnToRight_Caption: return "列右边插入".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteCell_Caption: return "删除单元格".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteRow_Caption: return "删除行".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteColumn_Caption: return "删除列".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteTable_Caption: return "删除表".L10N();
                // Distribution, merge and split captions, then cell sizing and cell spacing
                // captions, all fixed phrases.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DistributeRows_Caption: return "均匀分布行".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DistributeColumns_Caption: return "均匀分布列".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_MergeCells_Caption: return "合并单元格".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SplitCells_Caption: return "折分单元格".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellSizeToFitWidth_Caption: return "单元格自适应宽度".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellSizeToFitHeight_Caption: return "单元格自适应高度".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellWidth_Caption: return "单元格宽度".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellHeight_Caption: return "单元格高度".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellVSpacing_Caption: return "单元格垂直间距".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellHSpacing_Caption: return "单元格水平间距".L10N();
                // Pivot-grid button captions: designer, data source, add and remove field, then
                // the print toggles for grid lines, headers and areas on every page.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunPivotGridDesigner_Caption: return "运行设计器".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PivotGridDataSource_Caption: return "添加数据源".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PivotGridRemoveField_Caption: return "移除字段".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PivotGridAddField_Caption: return "添加字段".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintVertLines_Caption: return "打印垂直线".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintHorzLines_Caption: return "打印水平线".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintDataHeaders_Caption: return "打印数据标题".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintColumnHeaders_Caption: return "打印列标题".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintRowHeaders_Caption: return "打印行标题".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintColumnAreaOnEveryPage_Caption: return "每页打印列区域".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintRowAreaOnEveryPage_Caption: return "每页打印行区域".L10N();
                // Chart button captions: load and save, designer, data source and palette, then
                // the series types. Pie and Doughnut Series and Radar and Polar Series stay in
                // English.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_LoadChart_Caption: return "装载".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SaveChart_Caption: return "保存".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunChartDesigner_Caption: return "运行设计器".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ChartDataSource_Caption: return "添加数据源".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ChartPalette_Caption: return "调色板".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BarSeries_Caption: return "条形图系列".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_LineSeries_Caption: return "直线系列".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RangeSeries_Caption: return "范围系列".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PieSeries_Caption: return "Pie And Doughnut Series".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RadarSeries_Caption: return "Radar And Polar Series".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AreaSeries_Caption: return "区域系列".L10N();
                // Other and remove series, annotation commands, sparkline data source and the two
                // theme captions, then image sizing and the text-flow toggles.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_OtherSeries_Caption: return "其他系列".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RemoveSeries_Caption: return "删除系列".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AddTextAnnotation_Caption: return "添加文本批注".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AddImageAnnotation_Caption: return "添加图片批注".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RemoveAnnotations_Caption: return "移除批注".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SparklineDataSource_Caption: return "添加数据源".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Snaplines_Theme_Caption: return "平面光主题".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Snaplines_Theme_Caption2: return "平暗主题".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ImageSizeMode_Stretch_Caption: return "拉伸".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ImageSizeMode_FitToWidth_Caption: return "自适应宽度".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_WordWrap_Caption: return "自动换行".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CanShrink_Caption: return "可以收缩".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CanGrow_Caption: return "可以扩展".L10N();
                // Validation control and event captions and the verify-scripts button, then
                // document captions that name the report explicitly, such as 新建空白报表.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ValidationControl_Caption: return "控件".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ValidationEvent_Caption: return "事件".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VerifyScripts_Caption: return "验证脚本".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_New_Caption: return "新建空白报表".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_NewByWizard_Caption: return "通过向导新建报表".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Open_Caption: return "打开报表".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Save_Caption: return "保存报表".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SaveAs_Caption: return "另存为报表".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SaveAll_Caption: return "保存全部报表".L10N();
                // Clipboard, undo, redo, edit, close and zoom button captions, then font and font
                // size, show/hide toggles and a second verify caption.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Cut_Caption: return "剪切".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Copy_Caption: return "复制".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Paste_Caption: return "粘贴".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Undo_Caption: return "撤消".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Redo_Caption: return "重做".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Edit_Caption: return "编辑".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Close_Caption: return "关闭".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Zoom_Caption: return "缩放".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ZoomIn_Caption: return "放大".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ZoomOut_Caption: return "缩水".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Font_Caption: return "字体".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_FontSize_Caption: return "字体大小".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowHideForms_Caption: return "显示/隐藏窗体".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowHideScripts_Caption: return "显示/隐藏脚本".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CodeVerify_Caption: return "验证脚本".L10N();
                // Navigation captions: Home in English, then back, forward, refresh and find,
                // followed by barcode captions where Symbology also stays in English.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Home_Caption: return "Home".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Back_Caption: return "返回".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Forward_Caption: return "前进".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Refresh_Caption: return "刷新".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Find_Caption: return "查找".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AutoModule_Caption: return "自动模块".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowText_Caption: return "显示文本".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Symbology_Caption: return "Symbology".L10N();
                // Tooltip texts follow; their ids end in _Toolline. Each is a complete sentence
                // ending in an ASCII period, unlike the shorter captions above. The first set
                // describes aligning the selected controls to the grid and to each other's edges
                // and centers.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_GridAlign_Toolline: return "将选定控件的位置与网格对齐.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AlignLeft_Toolline: return "左对齐所选控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AlignMiddle_Toolline: return "垂直对齐选定控件的中心.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AlignRight_Toolline: return "右对齐所选控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AlignTop_Toolline: return "对齐所选控件的顶部.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AlignCenter_Toolline: return "水平对齐所选控件的中心.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AlignBottom_Toolline: return "对齐所选控件的底部.".L10N();
                // Sizing tooltips: same width, size to grid, same height and same size for the
                // selected controls.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SameWidth_Toolline: return "使选定的控件具有相同的宽度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SizeToGrid_Toolline: return "根据网格大小调整所选控件的大小.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SameHeight_Toolline: return "使所选控件具有相同的高度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SameSize_Toolline: return "使所选控件具有相同的大小.".L10N();
                // Spacing tooltips in two sets of four, horizontal then vertical: make equal,
                // increase, decrease and remove.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_HSpacingMakeEqual_Toolline: return "使选定控件之间的水平间距相等.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_HSpacingIncrease_Toolline: return "增大所选控件之间的水平间距.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_HSpacingDecrease_Toolline: return "减小选定控件之间的水平间距.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_HSpacingRemove_Toolline: return "删除选定控件之间的水平间距.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VSpacingMakeEqual_Toolline: return "使选定控件之间的垂直间距相等.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VSpacingIncrease_Toolline: return "增加选定控件之间的垂直间距.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VSpacingDecrease_Toolline: return "减小所选控件之间的垂直间距.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VSpacingRemove_Toolline: return "删除选定控件之间的垂直间距.".L10N();
                // Centering tooltips refer to the band, and the z-order tooltips move the
                // selection to the front or back.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_HCenter_Toolline: return "在带区内水平居中选定控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VCenter_Toolline: return "在标注栏中垂直居中选定控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BringToFront_Toolline: return "将所选控件置于最前面.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SendToBack_Toolline: return "将所选控件移到后面.".L10N();
                // Font tooltips for bold, italic, underline and strikeout, and color tooltips for
                // foreground and background.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_FontBold_Toolline: return "将所选文本加粗.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_FontItalic_Toolline: return "使文本倾斜.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_FontUnderline_Toolline: return "为所选文本加下划线.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_FontStrikeout_Toolline: return "通过画一条线划出选定的文本.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ForeColor_Toolline: return "更改文本前景色.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BackColor_Toolline: return "更改文本背景颜色.".L10N();
                // Justify tooltips for left, center, right and full justification. The
                // full-justification text describes spreading text evenly between both sides.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_JustifyLeft_Toolline: return "文本向左对齐.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_JustifyCenter_Toolline: return "在左右两侧居中文本.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_JustifyRight_Toolline: return "文本向右对齐.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_JustifyJustify_Toolline: return "将文本均匀地分布在左右两侧.".L10N();
                // Close tooltips distinguish closing the current report from closing the whole
                // designer. The document tooltips after them cover new, wizard, open, save, save
                // as and save all.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CloseReport_Toolline: return "关闭当前报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CloseDesigner_Toolline: return "关闭当前报表设计器.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_New_Toolline: return "新建空白报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_NewByWizard_Toolline: return "启动报表向导以创建新报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Open_Toolline: return "打开报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Save_Toolline: return "保存当前报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SaveAs_Toolline: return "用新名称保存当前报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SaveAll_Toolline: return "保存所有修改的报表.".L10N();
                // Clipboard, undo and redo tooltips describe effects on the selected controls and
                // the clipboard, then the zoom tooltips.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Cut_Toolline: return "从报表中剪切所选控件并将其放在剪贴板上.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Copy_Toolline: return "复制所选控件并将其放在剪贴板上.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Paste_Toolline: return "粘贴剪贴板的内容.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Undo_Toolline: return "撤消上一个操作.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Redo_Toolline: return "重做上一个操作.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Zoom_Toolline: return "更改文档设计器的缩放级别.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ZoomIn_Toolline: return "放大以获得报表的特写视图.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ZoomOut_Toolline: return "缩小以查看缩小后的报表的更多内容.".L10N();
                // View tooltips for designer, preview and script each give a longer explanation of
                // what the view offers.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Designer_Toolline: return "在功能丰富的报表设计器中自定义报表布局或创建新布局.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Preview_Toolline: return "显示由数据填充并划分为多个页面的报表，自定义其打印设置并打印或导出此报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Code_Toolline: return "通过处理脚本事件执行自定义计算.".L10N();
                // Vertical-alignment tooltips for top, center and bottom, then data tooltips for
                // calculated fields, parameters and data sources.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VAlignTop_Toolline: return "将文本顶部对齐.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VAlignCenter_Toolline: return "在顶部和底部之间居中文本.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VAlignBottom_Toolline: return "将文本底部对齐.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_NewCalculatedField_Toolline: return "创建一个自定义字段，使用基于可用数据字段的表达式计算其值.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_NewParameter_Toolline: return "创建新参数以将动态值传递到报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DataSource_Toolline: return "为报表创建和设置新的数据源.".L10N();
                // The add-style tooltip holds two sentences separated by a full-width period, with
                // no line break between them, so both display on one line unless the display
                // wraps.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AddStyle_Toolline: return "基于所选控件的外观设置创建新样式。将从样式库创建的样式应用于报表中的其他控件.".L10N();
                // The paper-kind, landscape, margins, back-color and watermark ids end in _Caption
                // but return full sentences. The paper and margin texts name another command in
                // full-width quotes.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PaperKind_Caption: return "为报表选择常用的纸张大小，或单击“更多纸张大小”以定义自己的大小.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Landscape_Caption: return "在纵向和横向页面布局之间切换.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DefaultMargins_Caption: return "设置报表的页边距大小。从几种常用格式中选择，或单击“自定义页边距”来定义自己的格式.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BackColor_Caption: return "选择报表页的背景色.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Watermark_Caption: return "在页面内容后面插入重影文本或图像，以指示报表需要特殊处理。使用“视图”选项卡可以在设计时显示水印，并将其用作报表的模板.".L10N();
                // Warning tooltips describe which controls get highlighted: those past the right
                // margin for printing, intersecting ones for export.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunPrintingWarnings_Toolline: return "突出显示超出右侧页边距的报表控件，以警告您打印文档时有多余的页.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunExportingWarnings_Toolline: return "突出显示相交报表控件，以警告您在将文档导出为特定格式时可能损坏文档布局.".L10N();
                // Show-watermark, show-grid and verify-scripts tooltips. The verify text names the
                // script-errors panel in full-width quotes.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowWatermark_Toolline: return "在设计图面上显示文档的水印，以获得更好的设计体验。在“页面”选项卡中指定水印设置.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowGrid_Toolline: return "在报表表面显示网格线，以实现完美的控件放置.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_VerifyScripts_Toolline: return "检查报表脚本是否包含错误。如果发现错误，它们将列在“脚本错误”面板中.".L10N();
                // Pivot-grid tooltips: designer, data source, removing a field and adding one to a
                // header area, then the print toggles for lines, headers and areas.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunPivotGridDesigner_Toolline: return "运行Pivot Grid Designer，该设计器允许自定义字段、控件的布局、外观设置和打印选项.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PivotGridDataSource_Toolline: return "为数据透视网格设置数据源.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PivotGridRemoveField_Toolline: return "删除选定的轴网字段.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PivotGridAddField_Toolline: return "将新的数据透视网格字段添加到所需的页眉区域.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintVertLines_Toolline: return "打印垂直网格线.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintHorzLines_Toolline: return "打印水平网格线.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintDataHeaders_Toolline: return "打印数据字段标题.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintColumnHeaders_Toolline: return "打印列字段标题.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintRowHeaders_Toolline: return "打印行字段标题.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintColumnAreaOnEveryPage_Toolline: return "每页打印列区域.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PrintRowAreaOnEveryPage_Toolline: return "每页打印行区域.".L10N();
                // Chart tooltips for loading and saving XML, running the designer, setting the
                // data source and choosing a palette.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_LoadChart_Toolline: return "从XML文件加载图表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SaveChart_Toolline: return "将图表保存到XML文件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RunChartDesigner_Toolline: return "运行允许创建和编辑图表及其元素属性的图表设计器.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ChartDataSource_Toolline: return "为图表设置数据源.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ChartPalette_Toolline: return "选择用于绘制图表系列的调色板.".L10N();
                // Series tooltips describe each chart type: bar columns grouped by category, line
                // trends, filled areas, min-max ranges, percentage pies and circular radar graphs.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BarSeries_Toolline: return "添加条形图系列以按类别分组的垂直列显示值.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_LineSeries_Toolline: return "添加线条系列以显示随时间或类别变化的线条趋势.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AreaSeries_Toolline: return "添加一个区域系列以将值显示为具有峰值和凹陷的填充区域.".L10N();
                // This literal ends in a period followed by a space. A trailing space displays as
                // blank, but it remains part of the returned string.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RangeSeries_Toolline: return "添加一个系列以显示具有最小和最大限制的值范围. ".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_PieSeries_Toolline: return "添加一系列以显示不同点参数的百分比值，以比较它们的显著性.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RadarSeries_Toolline: return "添加一个系列以将值显示为圆形图形.".L10N();
                // Choose-chart-type, remove-series and annotation tooltips, then sparkline data
                // source and the two theme tooltips for light and dark.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_OtherSeries_Toolline: return "选择图表类型以显示数据.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RemoveSeries_Toolline: return "删除所选系列.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AddTextAnnotation_Toolline: return "向图表添加文本批注.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AddImageAnnotation_Toolline: return "向图表添加图像批注.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_RemoveAnnotations_Toolline: return "删除所选批注.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SparklineDataSource_Toolline: return "为迷你图设置数据源.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Snaplines_Theme_Toolline: return "设置仪表的平面浅色主题.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Snaplines_Theme_Toolline2: return "为仪表设置平坦的深色主题.".L10N();
                // Image-stretch, validation control and event, font, show/hide panel and
                // script-editor tooltips.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ImageSizeMode_Stretch_Toolline: return "旋转形状时，拉伸形状以填充其整个区域.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ValidationControl_Toolline: return "选择指定事件所需的控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ValidationEvent_Toolline: return "选择一个可用事件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Font_Toolline: return "更改字体.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_FontSize_Toolline: return "更改字体大小.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowHideForms_Toolline: return "更改有助于创建报告的驳接面板的可见性.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowHideScripts_Toolline: return "显示或隐藏脚本编辑器.".L10N();
                // Navigation tooltips for home, back, forward, refresh and find on the current
                // page.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Home_Toolline: return "显示主页.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Back_Toolline: return "移回上一页.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Forward_Toolline: return "前进到下一页.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Refresh_Toolline: return "刷新此页.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Find_Toolline: return "查找此页上的文本.".L10N();
                // Adjust tooltips: fit control to text, fit font to area, and fill the container's
                // available space.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AdjustTextToBounds_Toolline: return "调整所选控件的大小以适合其文本.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AdjustFontToBounds_Toolline: return "调整所选控件的字体大小以适合其整个区域.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AdjustBoundsToContainer_Toolline: return "调整控件大小以占用所有可用的容器空间.".L10N();
                // Table tooltips for selecting or deleting the table, the current row, column or
                // cell, and for inserting rows above or below and columns left or right.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SelectTable_Toolline: return "选择整个表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SelectRow_Toolline: return "选择当前行.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SelectColumn_Toolline: return "选择当前列.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteCell_Toolline: return "删除当前单元格.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteRow_Toolline: return "删除当前行.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteColumn_Toolline: return "删除当前列.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DeleteTable_Toolline: return "删除整个表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertRowAbove_Toolline: return "在当前行的正上方添加新行.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertRowBelow_Toolline: return "在当前行的正下方添加新行.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertColumnToLeft_Toolline: return "直接在当前列的左侧添加新列.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_InsertColumnToRight_Toolline: return "直接在当前列的右侧添加新列.".L10N();
                // Distribution, merge and split tooltips. The split text mentions a chosen number
                // of rows or columns.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DistributeRows_Toolline: return "将选定行的高度平均分布在它们之间.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_DistributeColumns_Toolline: return "将所选列的宽度平均分布在它们之间.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_MergeCells_Toolline: return "将所选单元格合并为一个单元格.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SplitCells_Toolline: return "将选定单元格拆分为指定的行数或列数.".L10N();
                // Growth and wrap tooltips describe enabling the selected control to widen, wrap,
                // shrink or grow to fit its content. Snapping tooltips follow.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CanGrowWidth_Toolline: return "使所选控件能够调整其宽度以适合其内容.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_WordWrap_Toolline: return "使所选控件在文本不适合行时换行.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CanShrink_Toolline: return "启用所选控件以减小其高度以适合其内容.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CanGrow_Toolline: return "启用选定控件以增加其高度以适应其内容.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SnapToGrid_Toolline: return "启用捕捉到捕捉栅格.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_SnapToSnaplines_Toolline: return "启用捕捉以捕捉线.".L10N();
                // Border tooltips for all, none, each side, color, width and dash style, each one
                // sentence.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderAll_Toolline: return "向所选控件添加所有边框.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderNone_Toolline: return "从所选控件中删除边框.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderLeft_Toolline: return "将左边框添加到所选控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderTop_Toolline: return "将上边框添加到所选控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderRight_Toolline: return "将下边框添加到选定控件将右边框添加到选定控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderBottom_Toolline: return "将下边框添加到选定控件.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderColor_Toolline: return "更改边框颜色.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderWidth_Toolline: return "更改边框宽度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_BorderStyle_Toolline: return "更改边框虚线样式.".L10N();
                // Cell-size tooltips describe automatic fitting based on the current font size and
                // manual width, height and spacing.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellSizeToFitWidth_Toolline: return "根据当前字体大小自动调整单元格宽度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellSizeToFitHeight_Toolline: return "根据当前字体大小自动调整单元格高度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellWidth_Toolline: return "设置单元格宽度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellHeight_Toolline: return "设置单元格高度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellHSpacing_Toolline: return "设置相邻单元格之间的水平间距.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_CellVSpacing_Toolline: return "设置相邻单元格之间的垂直间距.".L10N();
                // Barcode tooltips: automatic bar width from the barcode size, showing
                // accompanying text, and the symbology tooltip as a single word.
                case ReportStringId.UI_FpStudioRibbon_ButtonText_AutoModule_Toolline: return "根据条码尺寸自动计算条形宽度.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_ShowText_Toolline: return "在条形码中显示随附文本.".L10N();
                case ReportStringId.UI_FpStudioRibbon_ButtonText_Symbology_Toolline: return "符号".L10N();
                // Menu tooltips repeat the button tooltips for new, wizard, save and save as under
                // menu ids, each as its own literal.
                case ReportStringId.UI_FpStudioRibbon_Menu_New_Toolline: return "新建空白报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_Menu_NewByWizard_Toolline: return "启动报表向导以创建新报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_Menu_Save_Toolline: return "保存当前报表.".L10N();
                case ReportStringId.UI_FpStudioRibbon_Menu_SaveAs_Toolline: return "用新名称保存当前报表.".L10N();
                // Empty-gallery text inviting the user to add a style. It has no slot.
                case ReportStringId.UI_FpStudioRibbon_StyleGallery_EmptyText: return "添加新样式以解锁库.".L10N();
                // Each of the name, report-source and source-URL texts ends in \r\n after its {0}.
                // Concatenated in order with Sub1 and Report2 as arguments, they give 名称: Sub1 and
                // 报表源: Report2 on separate lines, each ending with a line break. The Null text
                // between them is English.
                case ReportStringId.UI_SubreportInfo_Name: return "名称: {0}\r\n".L10N();
                case ReportStringId.UI_SubreportInfo_Null: return "Null".L10N();
                case ReportStringId.UI_SubreportInfo_ReportSource: return "报表源: {0}\r\n".L10N();
                case ReportStringId.UI_SubreportInfo_ReportSourceUrl: return "报表源Url: {0}\r\n".L10N();
                // Pivot-grid designer pages come in pairs of a title and a one-sentence
                // description: main, fields, layout, printing, appearance and print settings.
                case ReportStringId.UI_PivotGridDesigner_Main: return "主".L10N();
                case ReportStringId.UI_PivotGridDesigner_MainDescription: return "主设置（字段、布局）.".L10N();
                case ReportStringId.UI_PivotGridDesigner_Fields: return "字段".L10N();
                case ReportStringId.UI_PivotGridDesigner_FieldsDescription: return "字段管理.".L10N();
                case ReportStringId.UI_PivotGridDesigner_Layout: return "布局".L10N();
                case ReportStringId.UI_PivotGridDesigner_LayoutDescription: return "自定义当前轴网的布局并预览其数据.".L10N();
                case ReportStringId.UI_PivotGridDesigner_Printing: return "打印".L10N();
                case ReportStringId.UI_PivotGridDesigner_PrintingDescription: return "当前透视网格的打印选项管理.".L10N();
                case ReportStringId.UI_PivotGridDesigner_Appearance: return "外观".L10N();
                case ReportStringId.UI_PivotGridDesigner_AppearanceDescription: return "调整当前轴网的打印外观.".L10N();
                case ReportStringId.UI_PivotGridDesigner_PrintSettings: return "打印设置".L10N();
                case ReportStringId.UI_PivotGridDesigner_PrintSettingsDescription: return "调整当前打印轴网设置.".L10N();
                // Pivot-grid field list and hints. The layout hint is the longest text in this
                // group and uses no line breaks, so any wrapping is left to the display.
                case ReportStringId.UI_PivotGridDesigner_PivotGridFields: return "数据透视网格字段".L10N();
                case ReportStringId.UI_PivotGridDesigner_PivotGridFieldsDescription: return "可以添加和删除轴网字段并修改其设置.".L10N();
                case ReportStringId.UI_PivotGridDesigner_FieldListHint: return "选择字段并将其拖动到'PivotGrid字段'面板以创建PivotGrid字段.".L10N();
                case ReportStringId.UI_PivotGridDesigner_LayoutHint: return "修改轴网的布局（排序设置、字段排列），然后单击'应用'按钮将修改应用于当前的轴网。还可以将布局保存到XML文件（可以在设计时和运行时加载并应用到其他视图）.".L10N();
                // Hide and show field-list captions end in a full-width （S）, which is ordinary
                // text here.
                case ReportStringId.UI_PivotGridDesigner_HideFieldList: return "隐藏字段选择器（S）".L10N();
                case ReportStringId.UI_PivotGridDesigner_ShowFieldList: return "显示字段选择器（S）".L10N();
                case ReportStringId.UI_PivotGridDesigner_AppearancesHint: return "选择一个或多个外观对象以自定义相应视觉元素的打印外观.".L10N();
                // Control-bounds captions for location, size, height and width, then the wizard's
                // no-fields message and data-source caption.
                case ReportStringId.UI_ControlBounds_Location: return "位置".L10N();
                case ReportStringId.UI_ControlBounds_Size: return "尺寸".L10N();
                case ReportStringId.UI_ControlBounds_Height: return "高".L10N();
                case ReportStringId.UI_ControlBounds_Width: return "宽".L10N();
                case ReportStringId.UI_ReportWizard_NoFieldsSelected: return "在继续之前，必须为报表选择字段".L10N();
                case ReportStringId.UI_ReportWizard_ReportDataSource: return "报表数据源".L10N();
                // Color-scheme names for the report wizard. Several stay in English (Cream, Jeans
                // Blue, Mint, Raspberry) while the others are Chinese color words; all pass
                // through L10N().
                case ReportStringId.UI_ReportWizard_ColorScheme_Grey: return "灰色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_CoolGrey: return "冷灰色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Cream: return "Cream".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_JeansBlue: return "Jeans Blue".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Blue: return "蓝色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Yellow: return "黄色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_LightGreen: return "浅绿色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Mint: return "Mint".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_LightBlue: return "浅蓝色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Azure: return "天蓝色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Coral: return "珊瑚色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Red: return "红色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Raspberry: return "Raspberry".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Violet: return "紫罗兰色".L10N();
                case ReportStringId.UI_ReportWizard_ColorScheme_Custom: return "定制".L10N();
                // Group-and-sort panel captions for add group, add sort, move up, move down and
                // delete, then the new-folder caption for the report gallery.
                case ReportStringId.UI_GroupSort_AddGroup: return "添加组".L10N();
                case ReportStringId.UI_GroupSort_AddSort: return "添加排序".L10N();
                case ReportStringId.UI_GroupSort_MoveUp: return "上移".L10N();
                case ReportStringId.UI_GroupSort_MoveDown: return "下移".L10N();
                case ReportStringId.UI_GroupSort_Delete: return "删除".L10N();
                case ReportStringId.UI_ReportGallery_NewFolder: return "新建文件夹".L10N();
                // The first text is a yes/no warning with no slot. The band variant starts with a
                // space and wraps {0} in single quotes, so formatting with Detail gives a leading
                // space and then 'Detail' 波段布局将丢失。你想继续吗?
                case ReportStringId.Msg_ReportLayoutWillBeLost: return "当前报表布局将丢失。你想继续吗?".L10N();
                case ReportStringId.Msg_BandLayoutWillBeLost: return " '{0}' 波段布局将丢失。你想继续吗?".L10N();
                // Field labels for data source, data adapter, data member, value member and
                // display member end in an ASCII colon without a trailing space. Anything appended
                // to them follows the colon directly.
                case ReportStringId.UI_DataSourceLabel: return "数据源:".L10N();
                case ReportStringId.UI_DataAdapterLabel: return "数据适配器:".L10N();
                case ReportStringId.UI_DataMemberLabel: return "数据成员:".L10N();
                case ReportStringId.UI_ValueMemberLabel: return "值成员:".L10N();
                case ReportStringId.UI_DisplayMemberLabel: return "显示成员:".L10N();
                // Captions for the invalid-bindings window and its show-invalid-only filter.
                case ReportStringId.UI_InvalidBindings_Caption: return "绑定无效".L10N();
                case ReportStringId.UI_InvalidBindings_ShowInvalidOnly: return "仅显示无效绑定".L10N();
                // Three slots: {0} the kind of item, {1} its name in single quotes and {2} the
                // data value in single quotes. String.Format(text, "Label", "label1", "Orders.Id")
                // gives Label 'label1' 有错误的数据 'Orders.Id'..
                case ReportStringId.UI_InvalidBindings_WrongDataMember: return "{0} '{1}' 有错误的数据 '{2}'.".L10N();
                // The format-string, formatting-rule and custom-summary texts each quote their
                // slots in single quotes, which stay in the output. The format-string text mixes
                // the English word has between Chinese words.
                case ReportStringId.UI_InvalidBindings_FormatStringNotConvertible: return "格式化 '{0}' has 值 '{1}' 无法转换为表达式.".L10N();
                case ReportStringId.UI_InvalidBindings_FormattingRuleWrongDataSource: return "格式化 '{0}' 错误数据源 '{1}'.".L10N();
                case ReportStringId.UI_InvalidBindings_CustomSummaryNotSupported: return "标签 '{0}' 不支持自定义摘要.".L10N();
                // Expression-editor section labels: description, fields, report items, variables,
                // images and values, then the row-count and row-index descriptions.
                case ReportStringId.UI_ExpressionEditor_Description: return "说明:".L10N();
                case ReportStringId.UI_ExpressionEditor_Fields: return "字段".L10N();
                case ReportStringId.UI_ExpressionEditor_ReportItems: return "报告项目".L10N();
                case ReportStringId.UI_ExpressionEditor_Variables: return "变量".L10N();
                case ReportStringId.UI_ExpressionEditor_Images: return "图像".L10N();
                case ReportStringId.UI_ExpressionEditor_Values: return "值".L10N();
                case ReportStringId.UI_ExpressionEditor_RowCountDescription: return "返回数据源中的数据行总数.".L10N();
                case ReportStringId.UI_ExpressionEditor_CurrentRowIndexDescription: return "返回数据源中当前数据行的从零开始的索引.".L10N();
                // The hierarchy-level, page-index and page-count descriptions state whether a
                // value is zero-based. Row index, hierarchy level and page index count from 0;
                // page count is a total.
                case ReportStringId.UI_ExpressionEditor_CurrentRowHierarchyLevelDescription: return "返回当前层次结构级别的从零开始的索引.".L10N();
                case ReportStringId.UI_ExpressionEditor_Summary: return "摘要".L10N();
                case ReportStringId.UI_ExpressionEditor_FieldTypeFormat: return "此字段的类型为: ".L10N();
                case ReportStringId.UI_ExpressionEditor_PageIndexDescription: return "返回当前生成的报表文档页的从零开始的索引.".L10N();
                case ReportStringId.UI_ExpressionEditor_PageCountDescription: return "返回报表文档中的页数.".L10N();
                // U+200B zero-width spaces separate the parts of the syntax line; they are
                // invisible but give text layout a place to break. The examples after 示例: are
                // expression syntax; they contain no braces, so passing them through String.Format
                // leaves them unchanged.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Avg: return "[Collection]\u200B[Condition].\u200BAvg\u200B(Expression)\r\n\r\n根据指定的条件返回集合中所有表达式值的平均值（可选）.\r\n\r\n示例:\r\n\r\n[Products][Discontinued == False].Avg([UnitsInStock])".L10N();
                // The count, exists, max and min descriptions follow the same pattern: a syntax
                // line with zero-width spaces, an empty line, the explanation, and an example
                // after 示例:.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Count: return "[Collection]\u200B[Condition].\u200BCount\u200B()\r\n\r\n基于指定的条件返回集合中的项数（可选）.\r\n\r\n示例:\r\n\r\n[Products][Discontinued == False].Count()".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Exists: return "[Collection]\u200B[Condition].\u200BExists\u200B()\r\n\r\n确定所定义集合的指定条件是否为真.\r\n\r\n示例:\r\n\r\n[][UnitPrice > 0].Exists()".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Max: return "[Collection]\u200B[Condition].\u200BMax\u200B(Expression)\r\n\r\n基于定义的条件返回指定集合中的最大表达式值（可选）.\r\n\r\n示例:\r\n\r\n[][Discontinued == False].Max([UnitPrice])".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Min: return "[Collection]\u200B[Condition].\u200BMin\u200B(Expression)\r\n\r\n根据定义的条件返回指定集合中的最小表达式值（可选）.\r\n\r\n示例:\r\n\r\n[][Discontinued == False].Min([UnitPrice])".L10N();
                // The sum and single descriptions use the same layout. The single example passes
                // 'True' in single quotes, which are plain characters in the literal.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Sum: return "[Collection]\u200B[Condition].\u200BSum\u200B(Expression)\r\n\r\n返回集合中基于指定条件的所有表达式值的总和（可选）.\r\n\r\n示例:\r\n\r\n[Products][Discontinued].Sum([UnitsInStock])".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Single: return "[Collection]\u200B[Condition].\u200BSingle\u200B(Expression)\r\n\r\n如果集合只包含一个满足指定条件的对象，则返回表达式（可选）.\r\n\r\n示例:\r\n\r\n[Products][UnitPrice > 200].Single('True')".L10N();
                // Color-function descriptions give the channel order in the syntax line: Rgb takes
                // red, green, blue, and Argb adds alpha first. Both explain that the result is a
                // string describing the color.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Rgb: return "Rgb(Red, Green, Blue)\r\n\r\n返回使用红色、绿色和蓝色通道值定义颜色的字符串.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_Argb: return "Argb(Alpha, Red, Green, Blue)\r\n\r\n返回一个使用Alpha、Red、Green和Blue颜色通道值定义颜色的字符串.".L10N();
                // The summary-function descriptions start with a lowercase function name, such as
                // sumAvg, and repeat the phrase about the summary region (group, page or report)
                // in each text.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumAvg: return "sumAvg(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）内所有值的平均值.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumCount: return "sumCount(Expression)\r\n\r\n统计指定摘要区域（组、页或报表）中的值数.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumSum: return "sumSum(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有值的总和.".L10N();
                // Running sum describes adding the current row's value to all values printed
                // before it. With rows 2, 5 and 4 the running values read 2, 7 and 11.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumRunningSum: return "sumRunningSum(Expression)\r\n\r\n用当前数据行的值汇总在当前数据行之前打印的所有值.".L10N();
                // Percentage describes the current row's value divided by the total of the region.
                // With values 10, 30 and 60, the first row's share is 10/100, or 10%.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumPercentage: return "sumPercentage(Expression)\r\n\r\n计算当前数据行的值与指定摘要区域（组、页或报表）内所有值之和的百分比比率.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumMax: return "sumMax(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有值的最大值.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumMin: return "sumMin(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有值的最小值.".L10N();
                // The median text spans several lines. For an odd count the middle value is
                // returned, so 1, 3, 9 gives 3; for an even count the mean of the two middle
                // values is returned, so 1, 3, 5, 9 gives 4.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumMedian: return "sumMedian(Expression)\r\n\r\n查找序列中的中间数.\r\n请注意，如果元素总数为奇数，此函数将返回序列中中间数的值。如果元素总数为偶数，此函数返回两个中间数的算术平均数.".L10N();
                // Variance and standard-deviation descriptions come in sample and population
                // forms, the P suffix marking population. Each is otherwise the same sentence
                // about the summary region.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumVar: return "sumVar(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有值的差异量.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumVarP: return "sumVarP(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）内所有值的总体方差.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumStdDev: return "sumStdDev(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有值的标准差.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumStdDevP: return "sumStdDevP(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）内所有值的标准总体偏差.".L10N();
                // The D-prefixed summaries describe the same calculations over distinct values
                // only. For values 2, 2 and 5, a distinct count gives 2 and a distinct sum gives
                // 7.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumDAvg: return "sumDAvg(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有不同值的平均值.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumDCount: return "sumDCount(Expression)\r\n\r\n统计指定摘要区域（组、页或报表）中不同值的数目.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumDSum: return "sumDSum(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有不同值的总和.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumDVar: return "sumDVar(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）内所有不同值的差异量.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumDVarP: return "sumDVarP(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）内所有不同值的总体方差.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumDStdDev: return "sumDStdDev(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有不同值的标准差.".L10N();
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumDStdDevP: return "sumDStdDevP(Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有不同值的标准总体偏差.".L10N();
                // Record number is described as restarting in each group when the summary is
                // calculated per group. Rows numbered 1, 2, 3 in the first group start again at 1
                // in the next.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumRecordNumber: return "sumRecordNumber(Expression)\r\n\r\n返回指定摘要区域（组、页或报表）内数据源中的当前记录号。这意味着，例如，如果为一个组计算摘要，则只在该组内计算记录编号，并且在每次启动新组时重置记录号.".L10N();
                // The weighted-average formula in the text is Sum(expr1*expr2)/Sum(expr2). Values
                // 10 and 20 with weights 1 and 3 give (10*1 + 20*3)/(1 + 3) = 70/4 = 17.5.
                case ReportStringId.UI_ExpressionEditor_FunctionDescription_SumWAvg: return "sumWAvg(Expression, Expression)\r\n\r\n计算指定摘要区域（组、页或报表）中所有值的加权平均值。\r\n此类型的摘要返回下列操作的结果：Sum（表达式1*表达式2）/Sum（表达式2）.".L10N();
                // Titles for the expression, summary-expression and condition editors, then the
                // parameter-bindings command ending in an ellipsis and the band-type captions.
                case ReportStringId.UI_ExpressionEditor_Title: return "表达式编辑器".L10N();
                case ReportStringId.UI_SummaryExpressionEditor_Title: return "摘要表达式编辑器".L10N();
                case ReportStringId.UI_ConditionEditor_Title: return "条件编辑器".L10N();
                case ReportStringId.UI_EditParameterBindings: return "编辑参数绑定...".L10N();
                case ReportStringId.UI_SubBand: return "子带".L10N();
                case ReportStringId.UI_Band: return "波带".L10N();
                case ReportStringId.UI_VerticalBand: return "垂直带".L10N();
                // The unbound caption returns the same text as UI_NoBinding earlier, through a
                // separate case. The weighted-average caption names the function described above.
                case ReportStringId.UI_Unbound: return "未绑定".L10N();
                case ReportStringId.UI_WeightedAverage: return "加权平均数".L10N();

                // Every id without a case arrives here and gets ReportLocalizer's own text, so any
                // ReportStringId added to the library later still gets text without a change here.
                // Removing a case above sends that id here too.
                default: return base.GetLocalizedString(id);
            }
        }
    }
}
