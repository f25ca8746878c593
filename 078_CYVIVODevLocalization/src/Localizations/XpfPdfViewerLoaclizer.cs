/*
 * Supplies the Chinese display text for the DevExpress WPF PDF viewer by overriding its
 * localizer's string lookup. The single override maps a PdfViewerStringId to a literal, passes
 * that literal through the L10N extension and returns the result. Any id it does not list is
 * handed back to the base PdfViewerLocalizer. Nothing is cached or stored between calls, so every
 * request is an independent lookup and the viewer may ask for ids in any order and as often as it
 * likes.
 */
using System;
using DevExpress.Xpf.PdfViewer;

namespace CYVIVO.Dev.Localization.Localizations
{
    /// <summary>
    /// Subclass of the DevExpress PdfViewerLocalizer whose only member is the GetLocalizedString
    /// override. It declares no fields and no constructor, so instances hold no state and any two
    /// instances answer every id identically.
    /// </summary>
    public class XpfPdfViewerLoaclizer : PdfViewerLocalizer
    {
        /// <summary>
        /// 拆分
        /// XpfPdfViewerLocalizer        本地化程序
        /// 方法：
        /// GetLocalizedString           获取指定的本地化程序字符串
        /// </summary>

        public override string GetLocalizedString(PdfViewerStringId id)
        {
            // The switch is the whole lookup. Each case returns at once, so no case falls through
            // into another, and the textual order of the cases has no effect on which text is
            // returned. C# rejects two case labels with the same enum value, so an id can be
            // mapped only once here; to change its text, edit the existing case rather than adding
            // a second one. Example: ZoomInActionCaption matches its case below and returns L10N
            // applied to that literal, while an id with no case reaches default.
            switch (id)
            {
                #region Strings used in the PdfViewer

                case PdfViewerStringId.Annotation_Note_Title:
                    // Every case hands its literal to the L10N extension and returns that call's
                    // result rather than the bare literal, so the viewer shows whatever L10N
                    // yields for this input. A new case should follow the same pattern so it is
                    // handled like all the others.
                    return "描述".L10N();

                case PdfViewerStringId.Annotation_Note_Author:
                    return "姓名".L10N();

                case PdfViewerStringId.Annotation_Note_RevisionLabel:
                    // The same literal is also returned for
                    // DocumentPropertiesForm_PropertyModificationDate further down. They are
                    // separate literals, so changing the wording here leaves the properties-form
                    // label as it is.
                    return "修正".L10N();

                case PdfViewerStringId.Attachment_ToolTipTitle:
                    return "打开附件".L10N();

                case PdfViewerStringId.Attachment_ToolTipDescription:
                    return "在其本机应用程序中打开文件".L10N();

                case PdfViewerStringId.Attachment_Popup_Text:
                    return "附件".L10N();

                case PdfViewerStringId.Attachment_SaveAs_ToolTipTitle:
                    return "保存附件…".L10N();

                case PdfViewerStringId.Attachment_SaveAs_ToolTipDescription:
                    return "保存附件".L10N();

                case PdfViewerStringId.FileAttachment_Size:
                    return "大小".L10N();

                #endregion

                #region Caption strings used for toolbar buttons

                case PdfViewerStringId.ToolbarTitle:
                    // SaveChangesDialogCaption, near the end of the switch, returns this same text
                    // from its own literal. Renaming the toolbar title does not rename the
                    // save-changes dialog caption, and the reverse holds too.
                    return "PDF查看器".L10N();

                case PdfViewerStringId.FormDataDialogCaption:
                    return "表单数据".L10N();

                case PdfViewerStringId.FormDataDialogCancelButtonCaption:
                    return "取消".L10N();

                case PdfViewerStringId.RotateClockwiseActionName:
                    return "顺时针旋转".L10N();

                case PdfViewerStringId.CloseActionCaption:
                    return "关闭".L10N();

                case PdfViewerStringId.CloseActionDescription:
                    return "关闭PDF文件。".L10N();

                case PdfViewerStringId.CopyActionCaption:
                    return "复制".L10N();

                case PdfViewerStringId.RotateCounterclockwiseActionName:
                    return "逆时针旋转".L10N();

                case PdfViewerStringId.MouseModeActionPanToolCaption:
                    return "手工工具".L10N();

                case PdfViewerStringId.MouseModeActionMarqueeZoomCaption:
                    return "马可聚焦".L10N();

                case PdfViewerStringId.MouseModeActionSelectToolCaption:
                    return "选择工具".L10N();

                case PdfViewerStringId.ExportFormDataActionCaption:
                    return "出口".L10N();

                case PdfViewerStringId.ExportFormDataActionDescription:
                    return "将表单数据导出到文件。".L10N();

                case PdfViewerStringId.ImportFormDataActionCaption:
                    return "进口".L10N();

                case PdfViewerStringId.ImportFormDataActionDescription:
                    return "从文件导入表单数据。".L10N();

                case PdfViewerStringId.NextPageActionCaption:
                    return "下一步".L10N();

                case PdfViewerStringId.NextPageActionDescription:
                    return "显示下一页。".L10N();

                case PdfViewerStringId.NextViewActionCaption:
                    return "下一个视图".L10N();

                case PdfViewerStringId.ToggleContinuousActionCaption:
                    return "启用滚动".L10N();

                case PdfViewerStringId.OpenDocumentActionCaption:
                    return "开放".L10N();

                case PdfViewerStringId.OpenDocumentActionDescription:
                    return "打开PDF文件。".L10N();

                case PdfViewerStringId.OpenDocumentFromUriActionCaption:
                    return "从网络开放".L10N();

                case PdfViewerStringId.OpenDocumentFromUriActionDescription:
                    return "从Web打开PDF文件。".L10N();

                case PdfViewerStringId.PageDisplayModeActionCaption:
                    return "页面显示".L10N();

                case PdfViewerStringId.PaperSourceActionCaption:
                    return "".L10N();

                case PdfViewerStringId.PreviousPageActionCaption:
                    return "先前".L10N();

                case PdfViewerStringId.PreviousPageActionDescription:
                    return "显示上一页。".L10N();

                case PdfViewerStringId.PreviousViewActionCaption:
                    return "前视图".L10N();

                case PdfViewerStringId.PrintActionCaption:
                    return "打印".L10N();

                case PdfViewerStringId.PrintActionDescription:
                    return "打印文件。".L10N();

                case PdfViewerStringId.SaveAsActionCaption:
                    return "保存为".L10N();

                case PdfViewerStringId.SelectAllActionCaption:
                    return "选择全部".L10N();

                case PdfViewerStringId.SetActualSizeZoomModeActionCaption:
                    return "实际尺寸".L10N();

                case PdfViewerStringId.SetFitVisibleZoomModeActionCaption:
                    return "适合可见".L10N();

                case PdfViewerStringId.SetPageLevelZoomModeActionCaption:
                    return "缩放到页面级别".L10N();

                case PdfViewerStringId.SetFitWidthZoomModeActionCaption:
                    return "配合宽度".L10N();

                case PdfViewerStringId.ToggleFrontCoverActionCaption:
                    return "显示封面".L10N();

                case PdfViewerStringId.DocumentPropertiesActionCaption:
                    return "文档属性…".L10N();

                case PdfViewerStringId.SinglePageViewDisplayModeActionCaption:
                    return "单页视图".L10N();

                case PdfViewerStringId.TwoColumnContinuousViewDisplayModeActionCaption:
                    return "两页滚动".L10N();

                case PdfViewerStringId.TwoColumnViewDisplayModeActionCaption:
                    return "两个页面".L10N();

                case PdfViewerStringId.MouseModeActionCaption:
                    return "光标模式".L10N();

                case PdfViewerStringId.ZoomActionCaption:
                    return "缩放".L10N();

                case PdfViewerStringId.ZoomActionDescription:
                    return "更改PDF文档的缩放级别。".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption100:
                    // The zoom preset captions are plain percentages, yet they still go through
                    // L10N like every other case. Their scattered order inside the switch (100,
                    // 10, 125 and so on) does not matter for lookup, because each preset id simply
                    // has its own case.
                    return "100%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption10:
                    return "10%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption125:
                    return "125%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption150:
                    return "150%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption200:
                    return "200%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption25:
                    return "25%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption400:
                    return "400%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption500:
                    return "500%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption50:
                    return "50%".L10N();

                case PdfViewerStringId.ZoomActionPresetCaption75:
                    return "75%".L10N();

                case PdfViewerStringId.ZoomInActionCaption:
                    return "放大".L10N();

                case PdfViewerStringId.ZoomInActionDescription:
                    return "放大以获取PDF文档的特写视图。".L10N();

                case PdfViewerStringId.ZoomInActionShortcut:
                    // This is display text only. Nothing in this method binds a key, so changing
                    // the wording changes what is shown for the command, not the shortcut itself.
                    // The ZoomOut shortcut text below works the same way.
                    return "（Ctrl+Plus）".L10N();

                case PdfViewerStringId.ZoomOutActionCaption:
                    return "缩小".L10N();

                case PdfViewerStringId.ZoomOutActionDescription:
                    return "缩小以缩小页面大小查看更多页面。".L10N();

                case PdfViewerStringId.ZoomOutActionShortcut:
                    return "（Ctrl+减号）".L10N();

                #endregion

                #region Caption strings used for main menu items

                case PdfViewerStringId.FileMenu:
                    return "文件".L10N();

                case PdfViewerStringId.FindMenu:
                    return "寻找".L10N();

                case PdfViewerStringId.FormDataFileFilter:
                    // The text has the description|pattern shape that file-dialog filter strings
                    // use: four pipe-separated fields forming two pairs, FDF files with *.fdf and
                    // XML files with *.xml. If the text is used as such a filter, an edit must
                    // keep the field count even and each pattern directly after its description.
                    return "FDF文件（.fdf）|*.fdf|xml文件（.xml）|*.xml".L10N();

                case PdfViewerStringId.FormDataMenu:
                    return "表单数据".L10N();

                case PdfViewerStringId.LoadingMessage:
                    return "装载…请稍等。".L10N();

                case PdfViewerStringId.MissingDefaultConstructorMessage:
                    // {0} is a composite-format slot. If the text is passed to string.Format, any
                    // translation must keep the slot, and any literal braces added to the wording
                    // would have to be written as {{ and }} so they are not read as slots.
                    return "在{0}类中找不到具有pdfviewer类型参数的构造函数".L10N();

                case PdfViewerStringId.OpenErrorMessage:
                    return "加载文档时出错。".L10N();

                case PdfViewerStringId.NoPagesMessage:
                    return "文档不包含任何页面。".L10N();

                case PdfViewerStringId.OpenPasswordForm_ProtectedMessageTitle:
                    return "0受到保护".L10N();

                case PdfViewerStringId.OpenPasswordForm_EnterPasswordMessage:
                    return "请输入文档打开密码".L10N();

                case PdfViewerStringId.OpenPasswordForm_EnterUrlMessage:
                    return "请输入文档URL地址。".L10N();

                case PdfViewerStringId.OpenPasswordForm_WrongPasswordMessage:
                    return "密码不正确。请确保未启用Caps Lock".L10N();

                case PdfViewerStringId.OpenPasswordForm_EnterFileNameMessage:
                    // Same {0} rule as above. The slot sits at the start of the sentence, so
                    // whatever value is inserted leads the message.
                    return "{0} 不是一个有效的url地址.".L10N();

                case PdfViewerStringId.MessageBoxErrorCaption:
                    return "错误".L10N();

                case PdfViewerStringId.PrintPageRangeErrorMessage:
                    return "当前页码应大于0。".L10N();

                case PdfViewerStringId.ZoomFactorIsOutOfRangeMessage:
                    return "缩放系数必须在0到1之间。".L10N();

                case PdfViewerStringId.ExportFormDataError:
                    return "从文档中导出表单数据时出错。".L10N();

                case PdfViewerStringId.PdfViewerNotAllowedOpenExternalPath:
                    // The \r\n pairs place the inserted {0} value on a line of its own between the
                    // two halves of the question. Without them the path would run straight into
                    // the surrounding sentence. The external-URI message on the next case uses the
                    // same layout.
                    return "文档请求访问外部应用程序以打开此文件：\r\n{0}\r\n是否打开它？".L10N();

                case PdfViewerStringId.PdfViewerNotAllowedOpenExternalUri:
                    return "文档试图使用以下URL访问外部资源：\r\n{0}\r\n是否仍要打开它？".L10N();

                case PdfViewerStringId.MessageBoxSecurityWarningCaption:
                    return "安全警告".L10N();

                case PdfViewerStringId.ImportFormDataError:
                    return "无法将指定的数据导入文档表单。\r\n".L10N();

                case PdfViewerStringId.LoadDocumentErrorMessage:
                    // The trailing \r\n ends the message with a line break. PdfViewerAllowedErrors
                    // below returns identical text from a separate literal, so a wording change
                    // here has to be repeated there if both should stay alike.
                    return "无法加载PDF文档，因为以下文件不可用或不是有效的PDF文档。\r\n".L10N();

                case PdfViewerStringId.SaveDocumentErrorMessage:
                    // Here the {0} slot sits mid-sentence, so the inserted value appears inside
                    // the message rather than on a line of its own.
                    return "无法使用以下名称{0}保存PDF文档".L10N();

                case PdfViewerStringId.SearchCaption:
                    return "寻找".L10N();

                case PdfViewerStringId.PdfViewerAllowedErrors:
                    return "无法加载PDF文档，因为以下文件不可用或不是有效的PDF文档。\r\n".L10N();

                case PdfViewerStringId.PdfViewerPathNotFound:
                    return "无法加载PDF文档，找不到匹配的PDF文档。\r\n".L10N();

                case PdfViewerStringId.NavigationMenu:
                    return "导航".L10N();

                case PdfViewerStringId.OpenMenuCaption:
                    return "打开……".L10N();

                case PdfViewerStringId.OpenFromWebMenuCaption:
                    return "从网络打开".L10N();

                case PdfViewerStringId.OutlinesViewerCollapseTopLevelCaption:
                    return "折叠顶级书签".L10N();

                case PdfViewerStringId.OutlinesViewerExpandCurrentCaption:
                    return "展开当前书签".L10N();

                case PdfViewerStringId.OutlinesViewerExpandTopLevelCaption:
                    return "展开顶级书签".L10N();

                case PdfViewerStringId.OutlinesViewerGotoCaption:
                    return "转到书签".L10N();

                case PdfViewerStringId.OutlinesViewerHideAfterUseCaption:
                    return "使用后隐藏".L10N();

                case PdfViewerStringId.OutlinesViewerHeader:
                    return "书签".L10N();

                case PdfViewerStringId.OutlinesViewerPrintPagesCaption:
                    return "打印页".L10N();

                case PdfViewerStringId.OutlinesViewerPrintSectionsCaption:
                    return "打印分区".L10N();

                case PdfViewerStringId.OutlinesViewerWrapLongLinesCaption:
                    return "包装长书签".L10N();

                case PdfViewerStringId.DocumentPropertiesForm_PropertyCellFormatTemplate:
                    // Two format slots, each with the 0.00 custom numeric format. Traced example:
                    // the arguments 8.5 and 11 render as "8.50 * 11.00", followed by the trailing
                    // literal text. Both indices must stay in the string, or one of the two values
                    // is dropped.
                    return "{0:0.00} * {1:0.00} 在".L10N();

                case PdfViewerStringId.SaveAsFileFilter:
                    // SaveAsFileFilter returns only a short extension token. The next case,
                    // SaveAsFileDescription, carries the readable label together with the *.pdf
                    // pattern. The two ids are looked up separately, so changing one does not
                    // adjust the other.
                    return ".PDF".L10N();

                case PdfViewerStringId.SaveAsFileDescription:
                    return "PDF文件（.pdf）*.pdf".L10N();

                #endregion

                #region CYVIVO.Staff

                case PdfViewerStringId.PrintDocumentForm_Collate:
                    return "校对".L10N();

                case PdfViewerStringId.PrintDocumentForm_PropertyComment:
                    return "评论".L10N();

                case PdfViewerStringId.PrintDocumentForm_PropertyDocumentsInQueue:
                    return "队列中的文档".L10N();

                case PdfViewerStringId.PrintDocumentForm_FilePath:
                    return "文件路径".L10N();

                case PdfViewerStringId.PrintDocumentForm_PropertyLocation:
                    // The same literal is returned for PrintDocumentForm_Orientation and for
                    // DocumentPropertiesForm_TabLocation as well. Each case has its own copy, so
                    // these three labels can be reworded independently.
                    return "定位".L10N();

                case PdfViewerStringId.PrintDocumentForm_Copies:
                    return "副本数".L10N();

                case PdfViewerStringId.PrintDocumentForm_Orientation:
                    return "定位".L10N();

                case PdfViewerStringId.PrintDocumentForm_GroupPageRange:
                    return "页面范围".L10N();

                case PdfViewerStringId.AllString:
                    return "全部".L10N();

                case PdfViewerStringId.CurrentPageString:
                    return "当前页".L10N();

                case PdfViewerStringId.PagesString:
                    return "页面：".L10N();

                case PdfViewerStringId.PrintDocumentForm_PagesSpan:
                    // This is only a sample span shown to the user. This method parses nothing, so
                    // the wording of the example does not limit which page ranges are accepted.
                    return "例如，5-12".L10N();

                case PdfViewerStringId.PrintDocumentForm_GroupPageScaling:
                    return "页面大小".L10N();
                //PrintDocumentForm_RadioActualSizeString
                case PdfViewerStringId.PrintDocumentForm_RadioActualSizeString:
                    return "实际尺寸".L10N();

                case PdfViewerStringId.PrintDocumentForm_RadioCustomScaleString:
                    return "定制规模：".L10N();
                //适合placePageInBounds
                case PdfViewerStringId.PrintDocumentForm_PlacePageInBoundingsCheckBox:
                    return "适合".L10N();

                case PdfViewerStringId.PrintDocumentForm_MonochromePropertyValueTemplate:
                    // The leading space and the brackets are part of the returned text. With the
                    // argument 5 it formats to " (5)", so the space is what separates the
                    // bracketed value from whatever text it follows.
                    return " ({0})".L10N();

                case PdfViewerStringId.PrintDocumentForm_PaperSource:
                    return "纸来源".L10N();

                case PdfViewerStringId.PrintDocumentForm_Title:
                    return "打印".L10N();
                //PrintDocumentForm_PropertyPrinter
                case PdfViewerStringId.PrintDocumentForm_PropertyPrinter:
                    return "打印机名".L10N();

                case PdfViewerStringId.PrintDocumentForm_Preferences:
                    return "偏好".L10N();

                case PdfViewerStringId.PrintDocumentForm_PrintDPI:
                    return "打印DPI".L10N();
                //AutoString
                case PdfViewerStringId.AutoString:
                    return "自动".L10N();
                //Landscape
                case PdfViewerStringId.LandscapeString:
                    return "景观".L10N();

                case PdfViewerStringId.LandscapeReversedString:
                    return "横向（反转）".L10N();
                //PrintDocumentForm_PrintToFile
                case PdfViewerStringId.PrintDocumentForm_PrintToFile:
                    return "打印到文件".L10N();
                //Status
                case PdfViewerStringId.PrintDocumentForm_PropertyStatus:
                    return "地位".L10N();

                case PdfViewerStringId.PrintDocumentForm_IconBoxTextTemplate:
                    return "打印".L10N();
                //print prn
                case PdfViewerStringId.PrintToFileFileFilter:
                    // The print-to-file filter and description mirror the save-as pair. The filter
                    // returns a bare token, and the description on the next case carries the label
                    // with the *.prn pattern.
                    return "PRN".L10N();

                case PdfViewerStringId.PrintToFileFileDescription:
                    return "可打印文件（.prn）*.prn".L10N();


                //DocumentPropertiesForm_TabAdvanced 
                case PdfViewerStringId.DocumentPropertiesForm_TabAdvanced:
                    return "高级".L10N();
                //应用
                case PdfViewerStringId.DocumentPropertiesForm_ApplyButton:
                    return "应用".L10N();
                //作者
                case PdfViewerStringId.DocumentPropertiesForm_PropertyAuthor:
                    return "作者".L10N();
                //属性
                case PdfViewerStringId.DocumentPropertiesForm_SectionDescription:
                    return "属性".L10N();
                //创建的
                case PdfViewerStringId.DocumentPropertiesForm_PropertyCreationDate:
                    return "创造".L10N();
                //描述
                case PdfViewerStringId.DocumentPropertiesForm_Description:
                    return "描述".L10N();
                //文件
                case PdfViewerStringId.DocumentPropertiesForm_TabFile:
                    return "文件".L10N();
                //文件大小
                case PdfViewerStringId.DocumentPropertiesForm_PropertyFileSize:
                    return "文件大小".L10N();
                //关键词
                case PdfViewerStringId.DocumentPropertiesForm_PropertyKeywords:
                    return "关键词".L10N();
                //定位
                case PdfViewerStringId.DocumentPropertiesForm_TabLocation:
                    return "定位".L10N();
                //修改
                case PdfViewerStringId.DocumentPropertiesForm_PropertyModificationDate:
                    // This repeats the text of Annotation_Note_RevisionLabel from the first
                    // region. The two cases are independent literals.
                    return "修正".L10N();

                //页面
                case PdfViewerStringId.DocumentPropertiesForm_PropertyPagesCount:
                    return "页数".L10N();
                //页面大小
                case PdfViewerStringId.DocumentPropertiesForm_PropertyPageDimensions:
                    return "页面大小".L10N();
                //生产商,制造者
                case PdfViewerStringId.DocumentPropertiesForm_PropertyProducer:
                    return "生产者".L10N();
                //修订
                case PdfViewerStringId.DocumentPropertiesForm_TabRevisions:
                    return "修订".L10N();
                //主体
                case PdfViewerStringId.DocumentPropertiesForm_PropertySubject:
                    return "主体".L10N();

                case PdfViewerStringId.DocumentPropertiesForm_Caption:
                    return "标题".L10N();
                //版本version
                case PdfViewerStringId.DocumentPropertiesForm_PropertyPDFVersion:
                    return "版本".L10N();

                case PdfViewerStringId.RecentDocumentName:
                    return "最近的文档".L10N();

                //查看器旋转
                case PdfViewerStringId.RotateActionCaption:
                    return "旋转视图".L10N();

                //SaveChangesDialogCaption 
                case PdfViewerStringId.SaveChangesDialogCaption:
                    // This is the same text as the ToolbarTitle case, held in a separate literal.
                    return "PDF查看器".L10N();

                //SaveChangesDialogMessage 
                case PdfViewerStringId.SaveChangesDialogMessage:
                    return "是否在关闭文档之前保存对其所做的更改？".L10N();

                //SaveDialogCaption
                case PdfViewerStringId.SaveDialogCaption:
                    return "保存中".L10N();

                //SaveDialogMessage 
                case PdfViewerStringId.SaveDialogMessage:
                    return "保存中…请稍等。".L10N();

                //PageThumbnailsPopupHeader
                case PdfViewerStringId.PageThumbnailsPopupHeader:
                    return "页面缩略图".L10N();

                // PrintPageActionCaption
                case PdfViewerStringId.PrintPageActionCaption:
                    return "打印页面…".L10N();

                //PrintPageActionDescription     
                case PdfViewerStringId.PrintPageActionDescription:
                    // Caption and description return the same text here. The thumbnail zoom-in and
                    // zoom-out pairs below follow the same pattern, each caption matching its own
                    // description, so a wording change to one member of a pair needs repeating in
                    // the other to keep them alike.
                    return "打印页面…".L10N();

                //ZoomInPageThumbnailsActionCaption
                case PdfViewerStringId.ZoomInPageThumbnailsActionCaption:
                    return "放大页面缩略图".L10N();

                //ZoomInPageThumbnailsActionDescription
                case PdfViewerStringId.ZoomInPageThumbnailsActionDescription:
                    return "放大页面缩略图".L10N();

                // ZoomOutPageThumbnailsActionCaption
                case PdfViewerStringId.ZoomOutPageThumbnailsActionCaption:
                    return "减少页面缩略图".L10N();
                //ZoomOutPageThumbnailsActionDescription
                case PdfViewerStringId.ZoomOutPageThumbnailsActionDescription:
                    return "减少页面缩略图".L10N();

                // ViewMenu 视觉
                case PdfViewerStringId.ViewMenu:
                    return "视图".L10N();

                // ZoomMenu
                case PdfViewerStringId.ZoomMenu:
                    // The text matches ZoomActionCaption's, so the zoom menu and the zoom toolbar
                    // command read the same. They are still separate literals.
                    return "缩放".L10N();


                #endregion
                default:
                    // Any id without a case above gets whatever the base PdfViewerLocalizer
                    // returns. Deleting a case therefore reverts that id to the base text, and
                    // adding a case overrides the base for that id alone.
                    return base.GetLocalizedString(id);
            }
        }
    }
}
