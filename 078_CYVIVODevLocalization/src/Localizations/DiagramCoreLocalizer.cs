/*
 * Supplies Chinese display text for the DevExpress diagram control by answering lookups keyed by
 * string id. A single override maps each id it handles to a fixed Chinese literal, passes that
 * literal through the L10N extension and returns whatever L10N gives back. Any id it does not
 * handle is answered by the inherited DiagramControlLocalizer implementation. The class keeps no
 * fields or other state, so each call depends only on the id passed in, and calls may come in any
 * order or from any number of places.
 */
using System;
using DevExpress.Diagram.Core.Localization;
using CYVIVO.Dev.Localization.Localizations;
using System.Windows;

namespace CYVIVO.Dev.Localization.Localizations
{
    /// <summary>
    /// Subclasses the library's diagram localizer and replaces only the string lookup. Everything
    /// else, including the text for ids not listed below, comes from the base class. Because the
    /// class holds no instance data, any two instances give the same answer for the same id.
    /// </summary>
    public class DiagramCoreLocalizer : DiagramControlLocalizer
    {
        /// <summary>
        /// Works as a pure lookup. The switch compares id against each case label, and a matching
        /// label returns at once, so no later case runs. Every handled branch ends in a call to
        /// L10N, so the caller receives what L10N makes of the literal, which need not be the
        /// literal itself. For example, a call with DiagramControlStringId.Process hands the
        /// Process literal to L10N and returns that result without ever reaching the base class.
        /// </summary>
        public override string GetLocalizedString(DiagramControlStringId id)
        {
            // C# requires the case labels in one switch to be distinct constants. A second case
            // for an id that is already handled therefore fails to compile rather than silently
            // shadowing the first. For the same reason, the order of the cases has no effect on
            // which text comes back, so new cases can be inserted anywhere in the block.
            switch (id)
            {
                // The names of connector end shapes start here. Each case stands alone: deleting
                // one makes that id fall through to the inherited text, not to a neighbouring
                // case, because every case ends in its own return.
                case DiagramControlStringId.ClosedDiamondShapeName: return "闭式金刚石".L10N();
                case DiagramControlStringId.ClosedDotShapeName: return "闭点".L10N();
                case DiagramControlStringId.ClosedDoubleArrowShapeName: return "闭合双箭头".L10N();
                case DiagramControlStringId.FilledArrowShapeName: return "填充90箭".L10N();
                case DiagramControlStringId.FilledDiamondShapeName: return "填充金刚石".L10N();
                case DiagramControlStringId.FilledDotShapeName: return "填充点".L10N();
                case DiagramControlStringId.FilledDoubleArrowShapeName: return "实心双箭头".L10N();
                case DiagramControlStringId.FilledFletchShapeName: return "填充弗莱契".L10N();
                case DiagramControlStringId.FilledSquareShapeName: return "填充方".L10N();
                case DiagramControlStringId.IndentedSolidArrowShapeName: return "缩进实心箭头".L10N();
                case DiagramControlStringId.PointedArrow_90ShapeName: return "打开90箭".L10N();
                case DiagramControlStringId.SharpDotShapeName: return "开阔地".L10N();
                case DiagramControlStringId.SolidFillArrowShapeName: return "过期填充箭头".L10N();
                case DiagramControlStringId.CurveArrowShapeName: return "弯箭".L10N();
                case DiagramControlStringId.LeftRightUpArrowShapeName: return "左右上箭头".L10N();
                case DiagramControlStringId.ModernArrowShapeName: return "现代箭".L10N();
                // A category caption sits among the individual arrow shape names. Its position
                // inside the switch changes nothing, since matching is by value and not by order.
                case DiagramControlStringId.ShapesType_Arrow: return "箭头形状".L10N();
                case DiagramControlStringId.NotchedArrowShapeName: return "缺口箭头".L10N();
                case DiagramControlStringId.QuadArrowShapeName: return "四箭头".L10N();
                case DiagramControlStringId.QuadArrowBlockShapeName: return "四箭头块".L10N();
                case DiagramControlStringId.SharpCurvedArrowShapeName: return "尖弯箭头".L10N();
                case DiagramControlStringId.SimpleArrowShapeName: return "简单箭头".L10N();
                case DiagramControlStringId.StripedArrowShapeName: return "条纹箭".L10N();
                case DiagramControlStringId.UTurnArrowShapeName: return "U旋转箭头".L10N();
                // AutoSize and MenuContainerAutoSize return the same literal but stay separate
                // cases because they are distinct ids. Rewording one leaves the other unchanged,
                // so both need editing if they are meant to match.
                case DiagramControlStringId.AutoSize: return "自动尺寸".L10N();
                case DiagramControlStringId.MenuContainerAutoSize: return "自动尺寸".L10N();
                case DiagramControlStringId.MenuContainerAutoSizeDescription: return "在将元素移出其边框时调整页面大小。".L10N();
                case DiagramControlStringId.MenuIndicatorAutoSizeDescription: return "在将元素移出其边框时，页面大小不会发生更改。".L10N();
                case DiagramControlStringId.MenuToolBackgroundColDescription: return "更改背景色。".L10N();
                // The trailing digit is part of the returned literal. The customer name is shown
                // with that number already appended, and nothing here computes or increments it.
                case DiagramControlStringId.CrossFunctionalProcess_CustomerName: return "顾客1".L10N();
                case DiagramControlStringId.Database: return "数据库".L10N();
                case DiagramControlStringId.Decision: return "决定".L10N();
                case DiagramControlStringId.ExternalData: return "外部数据".L10N();
                case DiagramControlStringId.FlowchartShapes: return "基本流程图形状".L10N();
                case DiagramControlStringId.OffpageReference: return "页外引用".L10N();
                case DiagramControlStringId.OnpageReference: return "页上引用".L10N();
                case DiagramControlStringId.Process: return "过程".L10N();
                case DiagramControlStringId.StartEnd: return "开始/结束".L10N();
                case DiagramControlStringId.Subprocess: return "子过程".L10N();
                // The basic shape names start here. The ShapesType_Basic category caption further
                // down belongs to the same group, though it is placed between unrelated entries.
                case DiagramControlStringId.CanShapeName: return "罐头".L10N();
                case DiagramControlStringId.ChevronShapeName: return "雪佛龙".L10N();
                // Ids that differ only by a numeric suffix are unrelated enum members.
                // ChevronShapeName1 has its own literal, separate from ChevronShapeName on the
                // line above, and the same holds for DonutShapeName1 and DonutShapeName.
                case DiagramControlStringId.ChevronShapeName1: return "立方体".L10N();
                case DiagramControlStringId.Decagon_Shape: return "十角形".L10N();
                case DiagramControlStringId.DonutShapeName1: return "斜纹".L10N();
                case DiagramControlStringId.Diamond_Shape: return "钻石".L10N();
                case DiagramControlStringId.DonutShapeName: return "甜甜圈".L10N();
                case DiagramControlStringId.Ellipse_Shape: return "椭圆".L10N();
                case DiagramControlStringId.FolderShapeName: return "框架".L10N();
                case DiagramControlStringId.FrameCorner: return "帧角".L10N();
                case DiagramControlStringId.Heptagon_Shape: return "七边形".L10N();
                case DiagramControlStringId.LeftBraceShapeName_2: return "左撑杆".L10N();
                case DiagramControlStringId.LeftBraceShapeName: return "左括号".L10N();
                case DiagramControlStringId.LShape: return "L形".L10N();
                case DiagramControlStringId.ShapesType_Basic: return "基本形状".L10N();
                // This case returns a Latin-letter literal. It still goes through the same L10N
                // call as the Chinese literals, so any handling L10N applies reaches this text as
                // well.
                case DiagramControlStringId.MyBOLShapeName: return "NoMyBOL".L10N();
                case DiagramControlStringId.Octagon_Shape: return "八角形".L10N();
                case DiagramControlStringId.Parallelogram_Shape: return "平行四边形".L10N();
                case DiagramControlStringId.PlaqueShapeName: return "斑块".L10N();
                case DiagramControlStringId.RightBraceShapeName_2: return "右撑杆".L10N();
                case DiagramControlStringId.RightBraceShapeName: return "右括号".L10N();
                case DiagramControlStringId.RightTriangle_Shape: return "直角三角形".L10N();
                // Four distinct rounded-rectangle ids return one identical literal, so the user
                // sees the same name for all of them. Changing the wording for one id does not
                // change the other three.
                case DiagramControlStringId.Rounded_Rectangle_Shape: return "圆角矩形".L10N();
                case DiagramControlStringId.Rough_Rounded_Rectangle: return "圆角矩形".L10N();
                case DiagramControlStringId.RoughRoundedRectangleShapeName: return "圆角矩形".L10N();
                case DiagramControlStringId.Rough_Rounded_Rectangle1: return "圆角矩形".L10N();
                case DiagramControlStringId.SnippedRoundedRectangle: return "单圆角矩形".L10N();
                case DiagramControlStringId.SnippedSameSideRectangle: return "单剪角矩形".L10N();
                case DiagramControlStringId.Snipped_RoundedCorner: return "剪和圆角矩形".L10N();
                case DiagramControlStringId.Snipped_Rounded_RoundedCorner: return "截图和圆角单角矩形".L10N();
                case DiagramControlStringId.SnippedRectangle: return "剪角矩形".L10N();
                case DiagramControlStringId.SnippedTwoDiagonalRectangle: return "剪下对角矩形".L10N();
                case DiagramControlStringId.SnippedSameCornersRectangle: return "剪下相同的边角矩形".L10N();
                // Each star id maps to its own literal. The point count is written into the string
                // itself and is not taken from the numeric part of the enum name, so renaming or
                // adding a star size needs a new literal.
                case DiagramControlStringId.Star_16_Shape: return "16点星".L10N();
                case DiagramControlStringId.Star_24_Shape: return "24点星".L10N();
                case DiagramControlStringId.Star_32_shape: return "32点星".L10N();
                case DiagramControlStringId.Star_4_Shape: return "四点星".L10N();
                case DiagramControlStringId.Star_5_Shape: return "五点星".L10N();
                case DiagramControlStringId.Star_6_Shape: return "六点星".L10N();
                case DiagramControlStringId.Star_7_Shape: return "七点星".L10N();
                case DiagramControlStringId.Trapezoid_Shape: return "梯形".L10N();
                case DiagramControlStringId.Triangle_Shape: return "三角形".L10N();
                // The menu-type captions that follow are short labels. Like every other case, each
                // passes its literal to L10N before returning.
                case DiagramControlStringId.DataBoundProjectGalleryItemEditorFormCaption: return "项目数据绑定编辑器".L10N();
                case DiagramControlStringId.MenuTypeCommon: return "共同的".L10N();
                case DiagramControlStringId.MenuTypeDiagramDocument: return "图表文档".L10N();
                case DiagramControlStringId.MenuTypeDiagramProject: return "图表项目".L10N();
                case DiagramControlStringId.MenuTypeDiagramShapeView: return "图解漆".L10N();
                case DiagramControlStringId.MenuTypeDiagramViewModelProperties: return "关系图属性已更改".L10N();
                case DiagramControlStringId.MenuTypeExpandCollapse: return "展开和折叠".L10N();
                case DiagramControlStringId.MenuTypeSizeAndPosition: return "大小和位置".L10N();
                case DiagramControlStringId.ProjectGalleryRibbonToolTitle: return "连接器".L10N();
                case DiagramControlStringId.ProjectGalleryRibbonToolDescription: return "更改关系图中连接器的外观。".L10N();
                case DiagramControlStringId.PastingProjectItemsUnableToPasteFromClipboard: return "无法从剪贴板粘贴项目".L10N();
                case DiagramControlStringId.BowTieArrowShapeName: return "航向".L10N();
                case DiagramControlStringId.ButtonHeadPadding: return "头部填充".L10N();
                case DiagramControlStringId.ButtonHeadPaddingDescription: return "设置容器头边界与其内容之间的间隙。".L10N();
                // The number after Item is not the pixel count. Item0 gives 0 px, Item2 gives 4 px
                // and Item3 gives 8 px, while Item10 to Item13 give 12, 16, 24 and 32 px. By
                // value, the seven head padding choices run 0, 4, 8, 12, 16, 24, 32. Any other
                // head padding item id is answered by the base class.
                case DiagramControlStringId.ButtonHeadPaddingItem0: return "0 px.".L10N();
                case DiagramControlStringId.ButtonHeadPaddingItem10: return "12 px.".L10N();
                case DiagramControlStringId.ButtonHeadPaddingItem11: return "16 px.".L10N();
                case DiagramControlStringId.ButtonHeadPaddingItem12: return "24 px.".L10N();
                case DiagramControlStringId.ButtonHeadPaddingItem13: return "32 px.".L10N();
                case DiagramControlStringId.ButtonHeadPaddingItem2: return "4 px.".L10N();
                case DiagramControlStringId.ButtonHeadPaddingItem3: return "8 px.".L10N();
                case DiagramControlStringId.ButtonShapePadding: return "设置容器形状边界与其内容之间的间隙".L10N();
                // The shape padding items repeat the head padding mapping exactly, from Item0 at 0
                // px to Item13 at 32 px. The two sets are separate cases, so a change to one set
                // does not carry over to the other.
                case DiagramControlStringId.ButtonShapePaddingItem0: return "0 px.".L10N();
                case DiagramControlStringId.ButtonShapePaddingItem10: return "12 px.".L10N();
                case DiagramControlStringId.ButtonShapePaddingItem11: return "16 px.".L10N();
                case DiagramControlStringId.ButtonShapePaddingItem12: return "24 px.".L10N();
                case DiagramControlStringId.ButtonShapePaddingItem13: return "32 px.".L10N();
                case DiagramControlStringId.ButtonShapePaddingItem2: return "4 px.".L10N();
                case DiagramControlStringId.ButtonShapePaddingItem3: return "8 px.".L10N();
                case DiagramControlStringId.ContainerStyle: return "容器样式".L10N();
                // These four entries label the ways a container header can show its icon and name.
                // Each is an independent literal with no placeholder.
                case DiagramControlStringId.MenuContainerIconName: return "图标和名称".L10N();
                case DiagramControlStringId.MenuContainerIconOnly: return "仅图标".L10N();
                case DiagramControlStringId.MenuContainerNameOnly: return "仅姓名".L10N();
                case DiagramControlStringId.MenuContainerNameUnderIcon: return "图标下的名称".L10N();
                case DiagramControlStringId.ActionRibbonPageInitialization: return "创建工具箱和属性网格".L10N();
                case DiagramControlStringId.ActionRibbonPageInitialization2: return "创建功能区菜单".L10N();
                // The connector dash-pattern labels are plain literals. Nothing here relates the
                // text to the actual dash geometry, which is drawn elsewhere.
                case DiagramControlStringId.MenuConnectorDash: return "划线点".L10N();
                case DiagramControlStringId.MenuConnectorDashSize: return "破折号".L10N();
                case DiagramControlStringId.MenuConnectorDots: return "点网点".L10N();
                case DiagramControlStringId.MenuConnectorHalfDash: return "半冲刺".L10N();
                case DiagramControlStringId.MenuConnectorHalfSize: return "半点".L10N();
                case DiagramControlStringId.MenuConnectorLongDashDotDot: return "长划线短划线".L10N();
                case DiagramControlStringId.MenuConnectorLongDashShortDashDot: return "长划线短划线短划线".L10N();
                case DiagramControlStringId.CloudShapeName: return "云".L10N();
                case DiagramControlStringId.DoubleWaveShapeName: return "双波".L10N();
                case DiagramControlStringId.EdgeShapeName: return "羽绒带".L10N();
                case DiagramControlStringId.HeartShapeName: return "心脏".L10N();
                case DiagramControlStringId.HorizontalScrollShapeName: return "水平滚动".L10N();
                case DiagramControlStringId.LightningBoldArrowUpShapeName: return "闪电箭".L10N();
                case DiagramControlStringId.MoonShapeName: return "月亮".L10N();
                case DiagramControlStringId.ShapesType_Decorative: return "装饰性形状".L10N();
                case DiagramControlStringId.RibbonShapeName: return "上色带".L10N();
                case DiagramControlStringId.WaveShapeName: return "波".L10N();
                // Actions come in Caption and Tooltip pairs. Each half of a pair is its own id
                // with its own case, so the short label and the longer explanation can be edited
                // separately.
                case DiagramControlStringId.ActionBringForwardCaption: return "提出".L10N();
                case DiagramControlStringId.ActionBringForwardTooltip: return "将所选对象向前移一级，使其隐藏在较少的对象后面".L10N();
                case DiagramControlStringId.ActionBringToFrontCaption: return "带头".L10N();
                case DiagramControlStringId.ActionBringToFrontTooltip: return "将所选对象置于所有其他对象之前。".L10N();
                // CollapseButtonShapeType_Circular shares its literal with
                // MenuCommandLayoutDirection_Circular further down. The two remain independent
                // cases.
                case DiagramControlStringId.MenuElbowConnectionType_Curve: return "弯曲".L10N();
                case DiagramControlStringId.MenuElbowConnectionType_Rectangular: return "直角".L10N();
                case DiagramControlStringId.MenuElbowConnectionType_Straight: return "直的".L10N();
                case DiagramControlStringId.CollapseButtonShapeType_Circular: return "圆形的".L10N();
                // This literal carries a {0} placeholder where the document name is put in.
                case DiagramControlStringId.QuestionSaveForClose: return "要关闭的文档有未保存的更改。是否要保存{0}？".L10N();
                // The text returned is decided only by the case body and not by the suffix of the
                // id. An id ending in Caption may receive a whole sentence, as the clipboard
                // captions here do.
                case DiagramControlStringId.ActionCopyToClipboardCaption: return "将所选内容的副本放入剪贴板，以便将其粘贴到其他位置。".L10N();
                case DiagramControlStringId.ActionCutToClipboardCaption: return "删除所选内容并将其放到剪贴板上，以便将其粘贴到其他位置。".L10N();
                case DiagramControlStringId.ActionDecreaseTextSizeCaption: return "减小字体大小".L10N();
                case DiagramControlStringId.ActionDecreaseTextSizeTooltip: return "将文本缩小一点。".L10N();
                case DiagramControlStringId.ActionEditTextElement: return "编辑文本".L10N();
                case DiagramControlStringId.ActionEmptyShapeName: return "没有人".L10N();
                // Each export format has a caption and a tooltip. The tooltip literals describe
                // the trade-offs of the format in prose. No format detection happens here.
                case DiagramControlStringId.ActionExportToBMPCaption: return "Windows位图".L10N();
                case DiagramControlStringId.ActionExportToBMPTooltip: return "将图表另存为位图图像文件，因为缺少压缩而占用更多的磁盘空间。".L10N();
                case DiagramControlStringId.ActionExportToGIFCaption: return "图形交换格式".L10N();
                case DiagramControlStringId.ActionExportToGIFTooltip: return "将图表保存为紧凑的GIF图像，但如果图表的颜色超过256色，则会降低质量。".L10N();
                case DiagramControlStringId.ActionExportToJPGCaption: return "jpeg文件交换格式".L10N();
                case DiagramControlStringId.ActionExportToJPGTooltip: return "将图表另存为一个jpeg图像，它可以在图像质量几乎没有明显损失的情况下实现良好的压缩。".L10N();
                case DiagramControlStringId.ActionExportToPNGCaption: return "便携式网络图形".L10N();
                case DiagramControlStringId.ActionExportToPNGTooltip: return "将图表另存为具有高质量的PNG图像，如果图表具有完全一致颜色的大区域，则只占用很少的空间。".L10N();
                case DiagramControlStringId.ActionFitDrawingToWindowCaption: return "适合绘图".L10N();
                case DiagramControlStringId.ActionFitDrawingToWindowTooltip: return "截断页面宽度和高度，使页面大小与图表大小匹配。".L10N();
                case DiagramControlStringId.ActionFitToWindowCaption: return "适合窗口".L10N();
                case DiagramControlStringId.ActionFitToWindowTooltip: return "缩放文档，使整个页面适合并填充窗口。".L10N();
                case DiagramControlStringId.ActionFitWidthToWindowCaption: return "页面宽度".L10N();
                case DiagramControlStringId.ActionFitWidthToWindowTooltip: return "缩放文档，使页面与窗口一样宽。".L10N();
                case DiagramControlStringId.ActionFlipCurrentImageHorizontallyCaption: return "水平翻转".L10N();
                case DiagramControlStringId.ActionFlipCurrentImageHorizontallyTooltip: return "水平翻转所选图像。".L10N();
                case DiagramControlStringId.ActionFlipCurrentImageVerticallyCaption: return "垂直翻转".L10N();
                case DiagramControlStringId.ActionFlipCurrentImageVerticallyTooltip: return "垂直翻转所选图像。".L10N();
                case DiagramControlStringId.ActionFocusNextControlCaption: return "聚焦下一个控件".L10N();
                case DiagramControlStringId.ActionFocusPreviousControlCaption: return "聚焦上一个控件".L10N();
                case DiagramControlStringId.ActionIncreaseTextSizeCaption: return "增大字体大小".L10N();
                case DiagramControlStringId.ActionIncreaseTextSizeTooltip: return "把你的文章放大一点。".L10N();
                case DiagramControlStringId.ActionInsertPictureCaption: return "从您的计算机或连接到的其他计算机插入图片。".L10N();
                case DiagramControlStringId.ActionInsertPictureShortcut: return "改变形象".L10N();
                case DiagramControlStringId.ActionInsertPictureTooltip: return "打开要在项目中显示的图像文件。".L10N();
                case DiagramControlStringId.ActionMoveSelectedShapeDownByGridStepCaption: return "向下移动所选内容".L10N();
                case DiagramControlStringId.ActionMoveSelectedShapesToLeftByGridStepCaption: return "向左移动所选内容".L10N();
                case DiagramControlStringId.ActionMoveSelectedShapesToRightByGridStepCaption: return "向右移动所选内容".L10N();
                case DiagramControlStringId.ActionMoveSelectedShapeUpByGridStepCaption: return "向上移动所选内容".L10N();
                case DiagramControlStringId.ActionNewDocumentCaption: return "新建关系图".L10N();
                // The ellipsis at the end of this literal, and of the Save As caption below, is
                // the single character U+2026 and not three periods. A text search for three dots
                // will not find these entries.
                case DiagramControlStringId.ActionOpenDocumentCaption: return "打开…".L10N();
                case DiagramControlStringId.ActionOpenDocumentTooltip: return "打开关系图文件".L10N();
                case DiagramControlStringId.ActionPasteFromClipboardCaption: return "粘贴剪贴板的内容。".L10N();
                case DiagramControlStringId.ActionPrintDialogCaption: return "打印前选择打印机、份数和其他打印选项。".L10N();
                case DiagramControlStringId.ActionPrintQuickCaption: return "快速打印".L10N();
                case DiagramControlStringId.ActionPrintQuickTooltip: return "将文档直接发送到默认打印机而不进行更改。".L10N();
                case DiagramControlStringId.ActionRedoCaption: return "重做上一个操作。".L10N();
                case DiagramControlStringId.ActionResetImageCaption: return "重置图像".L10N();
                case DiagramControlStringId.ActionResetImageTooltip: return "更改项的大小，使其与源图像的大小匹配。".L10N();
                // The rotation angle appears as digits inside the literal. It is fixed text and is
                // not tied to any rotation value used by the control.
                case DiagramControlStringId.ActionRotateCurrentImage90PointsAnticlockwiseCaption: return "向左旋转90度".L10N();
                case DiagramControlStringId.ActionRotateCurrentImage90PointsAnticlockwiseTooltip: return "向左旋转所选项目。".L10N();
                case DiagramControlStringId.ActionRotateCurrentImage90PointsClockwiseCaption: return "向右旋转90度".L10N();
                case DiagramControlStringId.ActionRotateCurrentImage90PointsClockwiseTooltip: return "向右旋转所选项目。".L10N();
                case DiagramControlStringId.ActionSaveDocumentCaption: return "保存此图表".L10N();
                case DiagramControlStringId.ActionSaveDocumentAsCaption: return "保存为…".L10N();
                case DiagramControlStringId.ActionSaveDocumentAsTooltip: return "用其他名称保存此图表".L10N();
                case DiagramControlStringId.ActionSelectAllCaption: return "选择所有项目".L10N();
                case DiagramControlStringId.ActionSelectNextItemCaption: return "选择下一项".L10N();
                case DiagramControlStringId.ActionSelectPreviousItemCaption: return "选择上一项".L10N();
                case DiagramControlStringId.ActionSelectToolCaption: return "选择工具".L10N();
                case DiagramControlStringId.ActionSelectToolCaptionType_ConnectionTool: return "连接器".L10N();
                case DiagramControlStringId.ActionSelectToolDescriptionType_ConnectionTool: return "在对象之间绘制连接线。".L10N();
                case DiagramControlStringId.ActionSelectToolCaptionType_EllipseTool: return "椭圆".L10N();
                case DiagramControlStringId.ActionSelectToolDescriptionType_EllipseTool: return "拖动可绘制椭圆。".L10N();
                case DiagramControlStringId.ActionSelectToolDescriptionType_HexagonTool: return "拖动可绘制六边形。".L10N();
                case DiagramControlStringId.ActionSelectToolCaptionType_PanningTool: return "平底刀具".L10N();
                case DiagramControlStringId.ActionSelectToolDescriptionType_PanningTool: return "通过拖动在画布上平移。".L10N();
                case DiagramControlStringId.ActionSelectToolCaptionType_PointerTool: return "指针工具".L10N();
                case DiagramControlStringId.ActionSelectToolDescriptionType_PointerTool: return "选择、移动和调整对象大小。".L10N();
                case DiagramControlStringId.ActionSelectToolDescriptionType_RectangleTool: return "拖动可绘制矩形。".L10N();
                case DiagramControlStringId.ActionSelectToolCaptionType_RightTriangleTool: return "直角三角形".L10N();
                case DiagramControlStringId.ActionSelectToolDescriptionType_RightTriangleTool: return "拖动可绘制直角三角形。".L10N();
                // SendBackward gives its Caption id a full sentence and its Tooltip id a short
                // label. This ordering follows from the case bodies alone, so the two can be
                // swapped only by editing both cases.
                case DiagramControlStringId.ActionSendBackwardCaption: return "将所选对象发回一个级别，使其隐藏在更多对象后面。".L10N();
                case DiagramControlStringId.ActionSendBackwardTooltip: return "送回".L10N();
                case DiagramControlStringId.ActionSendToBackCaption: return "将所选对象发送到所有其他对象之后。".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentCenterCaption: return "对齐中心".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentCenterTooltip: return "集中你的内容。".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentFillCaption: return "在页边距之间均匀分布文本。".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentLeftCaption: return "左对齐".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentLeftTooltip: return "将内容左对齐。".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentRightCaption: return "右对齐".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentRightTooltip: return "将内容右对齐。".L10N();
                case DiagramControlStringId.ActionShowPageSetupFormCaption: return "其他页面大小…".L10N();
                case DiagramControlStringId.ActionShowPageSetupFormTooltip: return "从列表中选择页面大小或设置自定义大小。".L10N();
                case DiagramControlStringId.ActionShowPageSetupFormCaptionComponentMenu: return "页面设置".L10N();
                // The picture stretch-mode ids pair a short mode label with a Description id.
                // StretchMode_None and StretchMode_Uniform return the same literals as
                // ImageResizeModeDescription_None and ImageResizeModeDescription_Uniform later on.
                case DiagramControlStringId.PictureElementStretchModeDescription_Fill: return "拉伸源图像以填充图表图像项。".L10N();
                case DiagramControlStringId.PictureElementStretchMode_None: return "制服".L10N();
                case DiagramControlStringId.PictureElementStretchModeDescription_None: return "保留源图像的纵横比。".L10N();
                case DiagramControlStringId.PictureElementStretchMode_Uniform: return "均匀填充".L10N();
                case DiagramControlStringId.PictureElementStretchModeDescription_Uniform: return "填充图像项，同时保留源图像的本机纵横比。如果图像的纵横比与图像项不同，则图像将被剪裁。".L10N();
                // The vertical text alignment entries mirror the horizontal ones above: each
                // position has a Caption and a Tooltip case.
                case DiagramControlStringId.ActionSetTextAlignmentBottomCaption: return "底端对齐".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentBottomTooltip: return "将文本与文本块底部对齐。".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentMiddleCaption: return "中间对齐".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentMiddleTooltip: return "对齐文本，使其在文本块的顶部和底部之间居中。".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentTopCaption: return "顶端对齐".L10N();
                case DiagramControlStringId.ActionSetTextAlignmentTopTooltip: return "将文本与文本块顶部对齐。".L10N();
                case DiagramControlStringId.ActionSetZoomCaption: return "设置缩放".L10N();
                case DiagramControlStringId.ActionShowHeadShortcut: return "显示头".L10N();
                case DiagramControlStringId.ActionShowHeadTooltip: return "显示/隐藏容器的标题".L10N();
                case DiagramControlStringId.ActionShowInterfaceForElementCaption: return "显示弹出菜单".L10N();
                case DiagramControlStringId.ActionShowPrintPreviewDialogCaption: return "打印预览".L10N();
                case DiagramControlStringId.ActionShowPrintPreviewDialogTooltip: return "打印前预览并进行更改".L10N();
                case DiagramControlStringId.ActionShowProjectGalleryForSelectedItemCaption: return "显示项目属性".L10N();
                case DiagramControlStringId.ActionStartDragToolCaption: return "启动拖动工具".L10N();
                case DiagramControlStringId.ActionStartDragToolCaptionAlternative: return "启动拖动工具替代".L10N();
                // The layout-direction captions are fixed literals. RightToLeft gets its own
                // literal here, distinct from the TopToBottom literal on the line above.
                case DiagramControlStringId.MenuCommandLayoutDirection_TopToBottom: return "从上到下".L10N();
                case DiagramControlStringId.MenuCommandLayoutDirection_RightToLeft: return "自下而上".L10N();
                case DiagramControlStringId.ActionTextBoldCaption: return "将文本加粗。".L10N();
                case DiagramControlStringId.ActionTextItalicCaption: return "将文本倾斜。".L10N();
                case DiagramControlStringId.ActionTextStrikethroughCaption: return "画一条线穿过某物。".L10N();
                case DiagramControlStringId.ActionTextUnderlineCaption: return "给文字加下划线。".L10N();
                case DiagramControlStringId.MenuContainerSpacing: return "缓冲区大小".L10N();
                // MenuLayout_Down and MenuLayout_Up return the TopToBottom literal, and
                // MenuLayout_Left and MenuLayout_Right return the RightToLeft literal. As a
                // result, four ids show only two distinct texts.
                case DiagramControlStringId.MenuLayout_Down: return "从上到下".L10N();
                case DiagramControlStringId.MenuLayout_Left: return "自下而上".L10N();
                case DiagramControlStringId.MenuLayout_Right: return "自下而上".L10N();
                case DiagramControlStringId.MenuLayout_Up: return "从上到下".L10N();
                case DiagramControlStringId.ActionUndoCaption: return "撤消上一个操作。".L10N();
                case DiagramControlStringId.ActionZoomInCaption: return "放大以获取文档的特写视图。".L10N();
                case DiagramControlStringId.ActionZoomOutCaption: return "缩小以查看缩小后的更多页面。".L10N();
                case DiagramControlStringId.ApplyChangesToDiagramQuestion: return "是否要应用更改？".L10N();
                case DiagramControlStringId.ApplyPageSettingsQuestionMessage: return "是否要将新页面设置应用于关系图？".L10N();
                case DiagramControlStringId.DiagramDesignerTitle: return "图表设计器".L10N();
                // The file mask literal consists only of a {0} placeholder followed by an
                // asterisk. If it is used as a composite format string, an argument such as "a"
                // produces "a*". String.Format throws FormatException when no argument is supplied
                // for {0}.
                case DiagramControlStringId.FileOpenDialogFileMask: return "{0}*".L10N();
                case DiagramControlStringId.FileOpenDialogFilter_All: return "所有文件".L10N();
                case DiagramControlStringId.FileOpenDialogFilter_Vdx: return "XML文件".L10N();
                case DiagramControlStringId.FileOpenDialogOpenFileErrorCaption: return "无法加载指定的文件".L10N();
                case DiagramControlStringId.FileOpenDialogSaveFileErrorCaption: return "无法保存指定的文件".L10N();
                // The export dialog title and description are separate ids. The description
                // literal names example formats as plain text and does not drive which formats are
                // offered.
                case DiagramControlStringId.FileOpenDialogTitle_ExportToFile: return "作为……的出口".L10N();
                case DiagramControlStringId.FileOpenDialogTitle_ExportToFileDescription: return "将图表导出为各种文件格式，如png或jpeg".L10N();
                case DiagramControlStringId.FileSystemExportFailedCaption: return "出口失败".L10N();
                case DiagramControlStringId.FileSystemExportFailedInfo: return "由于结果图像太大，无法导出关系图。".L10N();
                case DiagramControlStringId.FontFamilyDescription: return "为文本选择新字体。".L10N();
                case DiagramControlStringId.FontSizeDescription: return "更改文本的大小。".L10N();
                case DiagramControlStringId.FontSizeErrorCaption: return "指定的字体大小无效。".L10N();
                // This message carries {0} and {1} placeholders for the allowed minimum and maximum.
                case DiagramControlStringId.FontSizeErrorMessage: return "字体大小必须介于{0}和{1}之间。".L10N();
                case DiagramControlStringId.GroupTextSizeToolSectionCaption: return "字体大小和系列按钮组".L10N();
                case DiagramControlStringId.GroupTextToolSectionCaption: return "字体和颜色按钮组".L10N();
                case DiagramControlStringId.ForecolorDescription: return "更改文本的颜色。".L10N();
                case DiagramControlStringId.GroupTextAlignHorizontalToolSectionCaption: return "水平文本对齐按钮组".L10N();
                // This entry returns a word for the stroke width instead of a digit. The numeric
                // part of the id is not used to build the text.
                case DiagramControlStringId.ImageElementStrokeWidth_2: return "两个".L10N();
                case DiagramControlStringId.ImageLoadingErrorCaption: return "无法加载指定的文件".L10N();
                case DiagramControlStringId.ImageResizeModeDescription_None: return "制服".L10N();
                case DiagramControlStringId.ImageResizeModeDescription_Uniform: return "均匀填充".L10N();
                case DiagramControlStringId.MenuAdjustImageStretchTooltip: return "旋转或翻转所选图像。".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionCaption: return "设置图像比例尺".L10N();
                // Each resize option's suffix encodes the factor with the decimal point dropped:
                // _025 returns 0.25, _05 returns 0.5, _075 returns 0.75 and _15 returns 1.5, while
                // _1, _2 and _4 are whole numbers. These are labels only. No parsing or arithmetic
                // happens here, so editing one changes only the text shown.
                case DiagramControlStringId.MenuAdjustImageResizeOptionItemCaption_025: return "0.25".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionItemCaption_05: return "0.5".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionItemCaption_075: return "0.75".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionItemCaption_1: return "1".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionItemCaption_15: return "1.5".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionItemCaption_2: return "2".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionItemCaption_4: return "4".L10N();
                case DiagramControlStringId.MenuAdjustImageResizeOptionTooltip: return "指定图像比例因子。".L10N();
                case DiagramControlStringId.MenuAdjustImageStrokeWidthOptionCaption: return "设置拉伸模式".L10N();
                case DiagramControlStringId.MenuAdjustImageStrokeWidthOptionTooltip: return "管理如何调整源图像的大小以填充其分配的空间。".L10N();
                case DiagramControlStringId.ContainerSubitemCaption: return "集装箱".L10N();
                case DiagramControlStringId.ContainerSubitemTooltip: return "在图表中选定形状周围放置一个容器。".L10N();
                case DiagramControlStringId.ImageFileDialogFilter_PicturesFormat: return "所有图片".L10N();
                case DiagramControlStringId.ImageSubitemCaption: return "插入图片".L10N();
                case DiagramControlStringId.LayoutAndRoutingSection: return "布局和布线".L10N();
                case DiagramControlStringId.LayoutAndRoutingTooltip: return "在对话框中显示布局和布线选项卡。".L10N();
                // MenuElbowConnectionType_54 belongs with the elbow connection ids handled earlier
                // for Curve, Rectangular and Straight, even though it is placed among the stroke
                // width entries.
                case DiagramControlStringId.MenuElbowConnectionType_54: return "船首".L10N();
                // The end-point stroke ids carry suffixes that are multiples of nine. Suffixes 9,
                // 18, 36, 45, 54 and 63 return literals beginning with the digits 2 to 7 in that
                // order, and _27 returns a literal with no digit. These cases are spread among the
                // jump-line entries, but matching is by value, so their scattering has no effect.
                case DiagramControlStringId.MenuEndPointStrokeWidth_45: return "5边".L10N();
                case DiagramControlStringId.MenuEndPointStrokeWidth_36: return "4边".L10N();
                case DiagramControlStringId.MenuEndPointStrokeWidth_27: return "差距".L10N();
                case DiagramControlStringId.MenuLayout_JumpSize: return "跳线高度".L10N();
                case DiagramControlStringId.MenuLayout_JumpSizeHorizontalJumpLine: return "水平线".L10N();
                case DiagramControlStringId.MenuLayout_JumpTrigger: return "将跨线添加到".L10N();
                case DiagramControlStringId.MenuEndPointStrokeWidth_63: return "7边".L10N();
                case DiagramControlStringId.MenuEndPointStrokeWidth_54: return "6边".L10N();
                case DiagramControlStringId.MenuLayout_JumpType: return "跳线方式".L10N();
                case DiagramControlStringId.MenuEndPointStrokeWidth_18: return "3边".L10N();
                case DiagramControlStringId.MenuEndPointStrokeWidth_9: return "2边".L10N();
                case DiagramControlStringId.MenuLayout_JumpSizeVerticalJumpLine: return "垂直线".L10N();
                case DiagramControlStringId.MenuLayout_JumpWidth: return "线跳跃宽度".L10N();
                // The angle unit is returned as a Latin abbreviation, while the measure units
                // below return Chinese words. All of them pass through L10N the same way.
                case DiagramControlStringId.MenuPageSetupAngleUnitDeg_2: return "DEG".L10N();
                case DiagramControlStringId.MenuPageSetupMeasureUnitIn_2: return "英寸".L10N();
                case DiagramControlStringId.MenuPageSetupMeasureUnitMm_2: return "毫米".L10N();
                case DiagramControlStringId.MenuPageSetupMeasureUnitPx_2: return "像素".L10N();
                case DiagramControlStringId.MenuPageSetupMeasureUnitXAML_2: return "二甲苯".L10N();
                case DiagramControlStringId.MenuToolNoneValue: return "空选择".L10N();
                case DiagramControlStringId.MenuToolResizeFontToFitValue: return "现场调整尺寸".L10N();
                case DiagramControlStringId.MenuToolShowBreakDistanceValue: return "折断距离".L10N();
                case DiagramControlStringId.MenuToolShowGridValue: return "捕捉到网格".L10N();
                case DiagramControlStringId.MenuToolSnapToItemsValue: return "快照到项目".L10N();
                case DiagramControlStringId.NewDocumentWithCaption: return "在0类中找不到带有diagramcontrol类型参数的构造函数".L10N();
                case DiagramControlStringId.OtherCategorty4Caption: return "更多形状".L10N();
                case DiagramControlStringId.PasteOptionsGalleryNoMatches: return "没有火柴".L10N();
                case DiagramControlStringId.ProjectGalleryNoGalleryLoadedLabelCaption: return "没有打开的模具。".L10N();
                // The {0} placeholder in this literal marks where the unknown item is named. Any
                // edit must keep the braces and the index intact, or a composite-format call will
                // either leave the marker visible or throw FormatException.
                case DiagramControlStringId.ProjectNotTransformedInfo: return "图表包含未知项：{0}".L10N();
                case DiagramControlStringId.RibbonPageShapeTypeOpenFile: return "打开文件".L10N();
                case DiagramControlStringId.ShapesPageSizeOrientationCaption: return "在纵向和横向布局之间切换页面。".L10N();
                case DiagramControlStringId.ShapesPageSizeOrientationLibrary: return "页面方向库".L10N();
                case DiagramControlStringId.ShapesPageSizeOrientationRepositoryItem: return "页面方向选择器".L10N();
                case DiagramControlStringId.ShapesPageSizePageSizeChooserCaption: return "选择页面大小。".L10N();
                case DiagramControlStringId.ShapesPageSizePageSizeChooserLibrary: return "页面大小库".L10N();
                case DiagramControlStringId.ShapesPageSizePageSizeChooserRepositoryItemCaption: return "页面大小选择器".L10N();
                case DiagramControlStringId.ShapesTypePropertyGridDescription: return "显示窗格以查看形状和形状数据。".L10N();
                case DiagramControlStringId.ShapesTypePrintDescription: return "打印此图表".L10N();
                case DiagramControlStringId.PreviewZoomCommandCaptionFitToPage: return "在预览中设置一行中的最佳缩放和页面。".L10N();
                case DiagramControlStringId.PreviewZoomCommandCaptionClosePreview: return "关闭预览。".L10N();
                case DiagramControlStringId.PreviewZoomCommandCaptionMaximumPax: return "最大跨页数".L10N();
                case DiagramControlStringId.PreviewZoomCommandCaptionDescriptionMaximumPax: return "适应选择器的最大页数".L10N();
                // The placeholders appear in reverse order, with {1} before {0}. Composite
                // formatting places arguments by index, not by position in the text, so arguments
                // (3, 10) would yield the total 10 first and the page 3 after the Latin word Page.
                case DiagramControlStringId.PreviewZoomComboBoxTextTemplatePageCount: return "{1}中的Page{0}".L10N();
                case DiagramControlStringId.PreviewZoomComboBoxTooltip: return "更改文档预览的当前缩放比例。".L10N();
                case DiagramControlStringId.PreviewZoomCommandCaptionComboBox: return "变焦选择器".L10N();
                case DiagramControlStringId.ShapesTypePropertiesFormDescription: return "属性面板".L10N();
                case DiagramControlStringId.ShapesTypePropertiesFormTooltip: return "显示“属性”面板。".L10N();
                case DiagramControlStringId.RibbonGalleryFilterAlphabetical: return "按字母顺序排列的".L10N();
                case DiagramControlStringId.RibbonGalleryFilterCategory: return "归类".L10N();
                case DiagramControlStringId.QuickShapesTypeView: return "快速形状".L10N();
                case DiagramControlStringId.RoutingSection: return "跳线".L10N();
                case DiagramControlStringId.GroupMarginPanelCaption: return "页边空白".L10N();
                case DiagramControlStringId.MenuPageSetupGroupPageOrientation: return "页面方向".L10N();
                case DiagramControlStringId.MenuPageSetupGroupPageSize: return "页面大小".L10N();
                case DiagramControlStringId.ActionReLayoutPages: return "重新调整布局页".L10N();
                case DiagramControlStringId.ActionReLayoutPagesDescription: return "通过允许软件重新定位项目来布局图表。".L10N();
                // This case shares its literal with CollapseButtonShapeType_Circular. The
                // layout-direction ids that follow keep Bump and Hierarchy literals that the
                // MenuLayout ids reuse.
                case DiagramControlStringId.MenuCommandLayoutDirection_Circular: return "圆形的".L10N();
                case DiagramControlStringId.ActionReLayoutSubtreeLayout: return "重新布局下属形状".L10N();
                case DiagramControlStringId.ActionReLayoutSubtreeLayoutDescription: return "重新布局根项或选定项的下属项。".L10N();
                // MenuCommandLayoutDirection_Bump and MenuLayout_Bump return the same literal, as
                // do the two Hierarchy ids. These are four cases with two texts.
                case DiagramControlStringId.MenuCommandLayoutDirection_Bump: return "倾倒者".L10N();
                case DiagramControlStringId.MenuCommandLayoutDirection_Hierarchy: return "等级制度".L10N();
                case DiagramControlStringId.MenuCommandLayoutDirection_Layered: return "分层的".L10N();
                case DiagramControlStringId.MenuLayout_Bump: return "倾倒者".L10N();
                case DiagramControlStringId.MenuLayout_Hierarchy: return "等级制度".L10N();
                case DiagramControlStringId.RibbonGroupSizeAndPositionCaption: return "网格大小".L10N();
                case DiagramControlStringId.RibbonGroupUnitsCaption: return "测量单元".L10N();
                case DiagramControlStringId.ShapesPageSkinsSelectorCaption: return "主题风格".L10N();
                case DiagramControlStringId.ShapesPageSkinsSelectorCaptionPalette: return "变体风格".L10N();
                case DiagramControlStringId.SubCollateral_Container: return "集装箱工具".L10N();
                case DiagramControlStringId.SubCollateral_Image: return "图像工具".L10N();
                case DiagramControlStringId.ActionRibbonTab: return "行动".L10N();
                case DiagramControlStringId.ContainerStyleSelectorCaption: return "容器样式".L10N();
                case DiagramControlStringId.CtxPageFormatData: return "图表部分".L10N();
                case DiagramControlStringId.ImageStyleSelectCaption: return "图像风格".L10N();
                case DiagramControlStringId.ShapeStyleSelectorCaption: return "造型风格".L10N();
                case DiagramControlStringId.ShapesPageApplicationSkinsSelectorCaption: return "主题".L10N();
                case DiagramControlStringId.ShapesRibbonTab: return "工具箱".L10N();
                case DiagramControlStringId.ShapesRibbonTabApplicationSkins: return "用户界面主题".L10N();
                case DiagramControlStringId.FileOpenDialogSaveTitle: return "保存文件为".L10N();
                case DiagramControlStringId.CaptionAlternative1: return "替代方案".L10N();
                // The template shape names here embed trailing digits in their literals. The two
                // decision names differ only by that digit, which keeps the two ids from showing
                // identical text.
                case DiagramControlStringId.Genesis_CouponName: return "创世券".L10N();
                case DiagramControlStringId.InformationFlow_Event_DecisionName: return "决策1".L10N();
                case DiagramControlStringId.InformationFlow_Process_DecisionName: return "决策2".L10N();
                case DiagramControlStringId.InformationFlow_SystemStorage_DiskStorageName: return "磁盘存储器".L10N();
                case DiagramControlStringId.InformationFlow_Event_SplitEventName: return "分裂事件".L10N();
                case DiagramControlStringId.InformationFlow_Process_SplitProcessName: return "分割过程".L10N();
                case DiagramControlStringId.InformationFlow_Event_MessageFromUserName: return "来自用户的消息".L10N();
                case DiagramControlStringId.InformationFlow_Process_UserInformationName: return "用户信息".L10N();
                // The SDL2010 ids form their own group of shape names, with a category caption
                // first.
                case DiagramControlStringId.SDL2010_CategoryName: return "SDL图形状".L10N();
                // The SDL off-page and on-page reference names return the same literals as
                // OffpageReference and OnpageReference near the flowchart shapes. They are
                // separate ids, so each pair must be edited separately to stay in step.
                case DiagramControlStringId.SDL2010_OffPageReferenceName: return "页外引用".L10N();
                case DiagramControlStringId.SDL2010_OnPageReferenceName: return "页上引用".L10N();
                case DiagramControlStringId.SDL2010_SDL_MessageFromCallControlPrimitiveName: return "来自调用控制的原语".L10N();
                case DiagramControlStringId.SDL2010_SDL_MessageToCallControlPrimitiveName: return "调用控制的原语".L10N();
                case DiagramControlStringId.SDL2010_Subprocess: return "程序".L10N();
                case DiagramControlStringId.SDL2010_SDL_MessageReturnToProcessName: return "返回".L10N();
                case DiagramControlStringId.SDL2010_TerminatorName: return "终止符".L10N();
                case DiagramControlStringId.SDL2010_VariableSubprocessName: return "可变程序".L10N();
                case DiagramControlStringId.SDL2010_VariableStartName: return "变量启动".L10N();
                case DiagramControlStringId.ShapesSearchControlCaption: return "搜索形状…".L10N();
                // The predefined-sizes and custom-size captions label the two parts of the page
                // size chooser.
                case DiagramControlStringId.ShapesPageSizePageSizeChooserRepositoryItemCaptionPredefinedItems: return "预先定义的大小".L10N();
                case DiagramControlStringId.ShapesPageSizePageSizeChooserRepositoryItemCaptionPredefinedItemsCustomItem: return "自定义大小".L10N();
                case DiagramControlStringId.BarItemSeparatorCaption: return "条形图项分隔符".L10N();
                case DiagramControlStringId.ShapesTypeShapeSearchDescription: return "形状面板".L10N();
                case DiagramControlStringId.ShapesTypeShapeSearchTooltip: return "显示“形状”面板。".L10N();
                case DiagramControlStringId.ShapesTypeShapeViewDescription: return "造型风格".L10N();
                // ShowHeadShapeCaption and ShowHeadShapeTooltip return the same two literals as
                // ActionShowHeadShortcut and ActionShowHeadTooltip earlier. Changing one pair
                // leaves the other as it was.
                case DiagramControlStringId.ShowHeadShapeCaption: return "显示头".L10N();
                case DiagramControlStringId.ShowHeadShapeTooltip: return "显示/隐藏容器的标题".L10N();
                case DiagramControlStringId.GroupShow: return "网格".L10N();
                case DiagramControlStringId.GroupShowDescription: return "网格线使您可以轻松地将对象与文本、其他对象或特定点对齐。".L10N();
                case DiagramControlStringId.GroupShowPageBreaksLabel: return "分页".L10N();
                case DiagramControlStringId.GroupShowPageBreaksTooltip: return "打开分页符查看文档每页上打印的内容。".L10N();
                case DiagramControlStringId.GroupShowRulerLabel: return "尺子".L10N();
                case DiagramControlStringId.GroupShowRulerTooltip: return "查看用于测量和对齐文档中对象的标尺。".L10N();
                // Here the Description ids return short labels that match MenuToolShowGridValue
                // and MenuToolSnapToItemsValue, while the Value2 ids return full sentences. The
                // text follows the case body, not the id suffix.
                case DiagramControlStringId.MenuToolShowGridDescription: return "捕捉到网格".L10N();
                case DiagramControlStringId.MenuToolShowGridValue2: return "将图表项定位到网格的最近交叉点。".L10N();
                case DiagramControlStringId.MenuToolSnapToItemsDescription: return "快照到项目".L10N();
                case DiagramControlStringId.MenuToolSnapToItemsValue2: return "将关系图项彼此对齐。".L10N();
                // The stencil icon names are single short literals, one per id.
                case DiagramControlStringId.Stencil_CalendarName: return "历法".L10N();
                case DiagramControlStringId.Stencil_DatabaseName: return "数据库".L10N();
                case DiagramControlStringId.Stencil_ForwardName: return "向前".L10N();
                case DiagramControlStringId.Stencil_HardDriveName: return "硬盘驱动器".L10N();
                case DiagramControlStringId.Stencil_LockName: return "锁".L10N();
                case DiagramControlStringId.Stencil_SoftwareIconName: return "软件图标".L10N();
                case DiagramControlStringId.Stencil_WebName: return "网络".L10N();
                case DiagramControlStringId.Stencil_LicenceName: return "许可".L10N();
                case DiagramControlStringId.Stencil_ZoomInName: return "焦距放大".L10N();
                case DiagramControlStringId.Stencil_ZoomOutName: return "焦距调整".L10N();
                // The style-set names start here and continue after a few unrelated entries. Their
                // position has no effect on matching.
                case DiagramControlStringId.StyleSetAlternating: return "交替的".L10N();
                case DiagramControlStringId.StyleSetBanner: return "横幅".L10N();
                case DiagramControlStringId.StyleSetClassic: return "经典的".L10N();
                case DiagramControlStringId.StyleSetCorners: return "角".L10N();
                case DiagramControlStringId.StyleSetDefault: return "标准容器".L10N();
                case DiagramControlStringId.StyleSetPlain: return "平原".L10N();
                case DiagramControlStringId.SubCollateralContext_Information: return "形状信息".L10N();
                case DiagramControlStringId.ZoomFactorDescription: return "更改缩放因子。".L10N();
                // Ids ending in 2 are separate enum members from their unsuffixed namesakes.
                // FileSystemExportFailedCaption2 here and StrokeColorDescription2 below get their
                // own texts, independent of FileSystemExportFailedCaption and
                // StrokeColorDescription.
                case DiagramControlStringId.FileSystemExportFailedCaption2: return "模版".L10N();
                case DiagramControlStringId.StrokeColorDescription: return "脑卒中".L10N();
                case DiagramControlStringId.StrokeColorDescription2: return "更改笔划颜色。".L10N();
                case DiagramControlStringId.SubCollateralContext_Layout: return "布局和布线".L10N();
                case DiagramControlStringId.MenuPageSize: return "页面大小".L10N();
                // This case returns the same literal as ShapesPageApplicationSkinsSelectorCaption,
                // so the selected-state caption and the plain caption read alike.
                case DiagramControlStringId.ShapesPageApplicationSkinsSelectorCaptionSelected: return "主题".L10N();
                case DiagramControlStringId.StyleSetAverage: return "平衡的".L10N();
                case DiagramControlStringId.StyleSetBright: return "黎明".L10N();
                case DiagramControlStringId.StyleSetClear: return "聚焦的".L10N();
                case DiagramControlStringId.StyleSetComplete: return "完整的".L10N();
                case DiagramControlStringId.StyleSetDetailed: return "强烈的".L10N();
                case DiagramControlStringId.StyleSetLinear: return "线性的".L10N();
                case DiagramControlStringId.StyleSetModerate: return "适度的".L10N();
                case DiagramControlStringId.StyleSetNone: return "没有主题".L10N();
                case DiagramControlStringId.StyleSetOffice: return "办公室".L10N();
                case DiagramControlStringId.StyleSetParallel: return "平行".L10N();
                case DiagramControlStringId.StyleSetRefined: return "精制".L10N();
                case DiagramControlStringId.StyleSetSequential: return "序列".L10N();
                case DiagramControlStringId.StyleSetSubtle: return "微妙的".L10N();
                case DiagramControlStringId.ThemeColors_Accent_N1x_E_ffectNameWithColors: return "0效果，重音1_".L10N();
                // VariableNamePattern and ToolNamePattern each wrap a {0} placeholder in fixed
                // text. With argument 3, a composite-format call would put 3 where the braces
                // stand. Dropping the braces would make every generated name identical.
                case DiagramControlStringId.VariableNamePattern: return "变量{0}".L10N();
                case DiagramControlStringId.BasicFlowchartShapes_CategoryName_Connectors: return "连接器".L10N();
                case DiagramControlStringId.BasicFlowchartShapes_CategoryName_PrepareProcess: return "平锅".L10N();
                // Like VariableNamePattern, this pattern has exactly one placeholder, so a caller
                // that formats it with one argument fills it completely.
                case DiagramControlStringId.ToolNamePattern: return "工具{0}".L10N();
                case DiagramControlStringId.ValidationLayotRepeatedSegmentJumpingSize: return "_0值应大于或等于1。".L10N();
                // This is the last handled id. Any case added after it behaves the same as one
                // added anywhere else in the switch.
                case DiagramControlStringId.ShapesPageSizeOrientationVerticalAlignmentGroup: return "垂直文本对齐按钮组".L10N();
            }
            // This line is reached only when no case matched, because every case returns. The
            // inherited lookup then supplies the text, so an id removed from the switch falls back
            // to the base class's text rather than to anything defined in this override.
            return base.GetLocalizedString(id);
        }
    }
}
