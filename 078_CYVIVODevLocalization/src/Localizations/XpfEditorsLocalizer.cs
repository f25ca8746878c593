/*
 * Gives DevExpress WPF editors Chinese text in place of their built-in strings by overriding
 * EditorLocalizer.GetLocalizedString. One switch maps each handled EditorStringId to a fixed
 * literal, hands that literal to StringExtension.L10N and returns whatever that call gives back.
 * Ids with no case go to the base localizer's own lookup instead. The class keeps no fields, so
 * the result for an id depends only on the id and on L10N. The cases run roughly in groups by id
 * prefix: brush and calculator labels, expression-editor help texts, filter operators, then dialog
 * and button captions.
 */
using System;
using DevExpress.Xpf.Editors;
namespace CYVIVO.Dev.Localization.Localizations
{
    /// <summary>
    /// Derives from EditorLocalizer and overrides only the string lookup, with no fields,
    /// constructors or static state. An instance changes editor text only when the editors consult
    /// it as their localizer; creating one has no other effect.
    /// </summary>
    public class XpfEditorsLocalizer : EditorLocalizer
    {
        /// <summary>
        /// Returns the display text for one editor string id. The switch picks exactly one branch
        /// per call: a matching case passes its literal to StringExtension.L10N and returns that
        /// result at once, and any other id goes to the base implementation. Because EditorStringId
        /// is an enum, id can never be null, and every value, named or not, reaches one of those
        /// branches, so each call ends in a return from L10N or from the base.
        /// </summary>
        public override string GetLocalizedString(EditorStringId id)
        {
            // Case labels in a C# switch must be distinct constants, so a second case for an id
            // already listed is a compile error rather than a silent override; search for an id
            // before adding it. No section falls through to the next, since each ends in return.
            // Because selection is by value, the order of the cases has no effect on the text
            // returned.
            switch (id)
            {
                // To change what an editor shows for a handled id, edit the literal in that id's
                // case. To add an id, add a case whose literal is wrapped in the same L10N call,
                // so the new text goes through the same step as every other case here. Apply is a
                // general button caption, separate from Cancel, Save, Yes and the OK ids further
                // down.
                case EditorStringId.Apply:
                    return StringExtension.L10N("应用");
                // Brush editor texts. Most RadialGradientBrush ids come in pairs: a short label
                // such as EndPoint and a matching ...Info id holding a full sentence, as with
                // GradientOrigin, MappingMode, RadiusX, RadiusY, SpreadMethod and StartEndPoints.
                // Center has only the sentence form. Each half of a pair is its own case, so
                // editing a label leaves its description unchanged, and the reverse.
                case EditorStringId.BrushEditor_RadialGradientBrushCenter:
                    return StringExtension.L10N("获取或设置径向渐变的最外圆的中心。");
                case EditorStringId.BrushEditor_RadialGradientBrushEndPoint:
                    return StringExtension.L10N("端点");
                case EditorStringId.BrushEditor_RadialGradientBrushEndPointInfo:
                    return StringExtension.L10N("获取或设置线性渐变终点的二维坐标。");
                case EditorStringId.BrushEditor_RadialGradientBrushGradientOrigin:
                    return StringExtension.L10N("梯度源");
                case EditorStringId.BrushEditor_RadialGradientBrushGradientOriginInfo:
                    return StringExtension.L10N("获取或设置定义渐变开始的二维焦点。");
                // The four BrushType ids (Linear, None, Radial, Solid) are interleaved with the
                // RadialGradientBrush cases. Because the switch matches by value, this placement
                // has no effect, and all four could be moved together without changing any result.
                case EditorStringId.BrushEditor_BrushTypeLinear:
                    return StringExtension.L10N("线性的");
                case EditorStringId.BrushEditor_RadialGradientBrushMappingMode:
                    return StringExtension.L10N("映射模式");
                case EditorStringId.BrushEditor_RadialGradientBrushMappingModeInfo:
                    // A long description stays in one string literal, together with its full-width
                    // comma and full stop. The returned text is exactly this sequence of
                    // characters as handed back by L10N. It holds no formatting slots to fill.
                    return StringExtension.L10N("获取或设置一个值，该值指定渐变画笔定位坐标是绝对坐标还是相对于输出区域。");
                case EditorStringId.BrushEditor_BrushTypeNone:
                    return StringExtension.L10N("没有");
                case EditorStringId.BrushEditor_BrushTypeRadial:
                    return StringExtension.L10N("径向的");
                case EditorStringId.BrushEditor_RadialGradientBrushRadiusX:
                    return StringExtension.L10N("镭");
                case EditorStringId.BrushEditor_RadialGradientBrushRadiusXInfo:
                    return StringExtension.L10N("获取或设置径向渐变的最外圆的水平半径。");
                case EditorStringId.BrushEditor_RadialGradientBrushRadiusY:
                    return StringExtension.L10N("放射状");
                case EditorStringId.BrushEditor_RadialGradientBrushRadiusYInfo:
                    return StringExtension.L10N("获取或设置径向渐变的最外圆的垂直半径。");
                case EditorStringId.BrushEditor_BrushTypeSolid:
                    return StringExtension.L10N("固体");
                case EditorStringId.BrushEditor_RadialGradientBrushSpreadMethod:
                    return StringExtension.L10N("铺展法");
                case EditorStringId.BrushEditor_RadialGradientBrushSpreadMethodInfo:
                    // The Latin word Spread sits inside the Chinese sentence. The whole literal,
                    // both scripts included, is one argument to L10N, so this method never looks
                    // up or replaces any part of it separately.
                    return StringExtension.L10N("获取或设置Spread方法的类型，该方法指定如何绘制在要绘制的对象边界内开始或结束的渐变。");
                case EditorStringId.BrushEditor_RadialGradientBrushStartEndPoints:
                    // StartEndPoints and StartEndPointsInfo form another label-and-sentence pair.
                    // They are independent cases, like the EndPoint pair above.
                    return StringExtension.L10N("起止点");
                case EditorStringId.BrushEditor_RadialGradientBrushStartEndPointsInfo:
                    return StringExtension.L10N("获取或设置线性渐变起点的二维坐标。");
                // Spinner_PlusSymbol returns the ASCII plus sign. FilterCondition_Plus and
                // UnaryOperationTypes_PlusOperator further down return the same literal, but each
                // is a separate id with its own case. Changing one leaves the other two as they
                // are.
                case EditorStringId.Spinner_PlusSymbol:
                    return StringExtension.L10N("+");
                // Calculator captions. Most return the ASCII digit or operator the button shows,
                // so they read the same in any language. QuestionMarkButton returns the full-width
                // question mark rather than ASCII '?', and that exact character is what the
                // caption receives.
                case EditorStringId.Calculator_QuestionMarkButton:
                    return StringExtension.L10N("？");
                case EditorStringId.Calculator_ClearEntryButton:
                    return StringExtension.L10N("CE");
                case EditorStringId.Calculator_ClearDisplayButton:
                    return StringExtension.L10N("C");
                case EditorStringId.Calculator_DivisionSymbol:
                    return StringExtension.L10N("/");
                // The digit buttons appear out of numeric order: 8, then 5 and 4, and later 9, 1,
                // 7, 6, 3, 2 and 0. Each id still returns only its own digit, because the switch
                // matches by id and never by position, so sorting these cases would change
                // nothing.
                case EditorStringId.Calculator_Button8:
                    return StringExtension.L10N("8");
                case EditorStringId.Calculator_EqualsSignButton:
                    return StringExtension.L10N("=");
                case EditorStringId.Calculator_Button5:
                    return StringExtension.L10N("5");
                case EditorStringId.Calculator_Button4:
                    return StringExtension.L10N("4");
                // Reciprocal returns the three-character caption 1/x, so captions are not limited
                // to a single character.
                case EditorStringId.Calculator_Reciprocal:
                    return StringExtension.L10N("1/x");
                // Five memory-button ids follow, each mapped to a two-character ASCII caption: Add
                // to M+, Clear to MC, Recall to MR, Store to MS and Minus to M-. Add and Minus
                // differ only in their final sign, so swapping those two literals would swap the
                // two buttons' captions.
                case EditorStringId.Calculator_MemoryAddButton:
                    return StringExtension.L10N("M+");
                case EditorStringId.Calculator_MemoryClearButton:
                    return StringExtension.L10N("MC");
                case EditorStringId.Calculator_MemoryRecallButton:
                    return StringExtension.L10N("MR");
                case EditorStringId.Calculator_MemoryStoreButton:
                    return StringExtension.L10N("MS");
                case EditorStringId.Calculator_MemoryMinusButton:
                    return StringExtension.L10N("M-");
                // MultiplicationSymbol returns the ASCII asterisk, and DivisionSymbol above
                // returns the ASCII slash. FilterCondition_Multiplication and
                // FilterCondition_Division return the same characters from their own cases, so
                // each must be edited separately.
                case EditorStringId.Calculator_MultiplicationSymbol:
                    return StringExtension.L10N("*");
                case EditorStringId.Calculator_Button9:
                    return StringExtension.L10N("9");
                case EditorStringId.Calculator_Button1:
                    return StringExtension.L10N("1");
                case EditorStringId.Calculator_PercentSymbol:
                    return StringExtension.L10N("%");
                case EditorStringId.Calculator_Button7:
                    return StringExtension.L10N("7");
                // PlusMinusSymbol returns the single character ± rather than a two-character +/-
                // sequence.
                case EditorStringId.Calculator_PlusMinusSymbol:
                    return StringExtension.L10N("±");
                case EditorStringId.Calculator_Button6:
                    return StringExtension.L10N("6");
                case EditorStringId.Calculator_SquareRootSymbol:
                    return StringExtension.L10N("v");
                case EditorStringId.Calculator_SubtractionSymbol:
                    return StringExtension.L10N("-");
                case EditorStringId.Calculator_Button3:
                    return StringExtension.L10N("3");
                case EditorStringId.Calculator_Button2:
                    return StringExtension.L10N("2");
                case EditorStringId.Calculator_Button0:
                    return StringExtension.L10N("0");
                // Three calculator error ids, numbered 0 to 2 in their names, each return a short
                // message: division by zero, a general error and invalid input. The numbers are
                // only part of the enum member names; this method treats these ids like any other.
                case EditorStringId.CalculatorError_0_DivideByZero:
                    return StringExtension.L10N("不能被零除");
                case EditorStringId.CalculatorError_1_Error:
                    return StringExtension.L10N("误差");
                case EditorStringId.CalculatorError_2_InvalidInput:
                    return StringExtension.L10N("无效输入");
                // Camera editor texts. Brightness, Contrast, Device and Resolution end with a
                // full-width colon inside the literal, so the colon is part of the returned text
                // and nothing here adds a separator. The other camera captions have no colon.
                case EditorStringId.CameraEditor_Again:
                    return StringExtension.L10N("再试一次");
                case EditorStringId.CameraEditor_Brightness:
                    return StringExtension.L10N("亮度：");
                case EditorStringId.CameraEditor_Capture:
                    return StringExtension.L10N("俘获");
                case EditorStringId.CameraEditor_Contrast:
                    return StringExtension.L10N("对比：");
                case EditorStringId.CameraEditor_Desaturation:
                    return StringExtension.L10N("去饱和");
                case EditorStringId.CameraEditor_Device:
                    return StringExtension.L10N("设备：");
                // Two distinct error messages. ErrorText holds a two-sentence message asking the
                // user to close other programs that may be using the webcam. ErrorText_NoDevice
                // holds a one-sentence message that no webcam was found. They are separate ids, so
                // each needs its own case.
                case EditorStringId.CameraEditor_ErrorText:
                    return StringExtension.L10N("网络摄像机不可用。尝试关闭可能正在使用它的其他应用程序。");
                case EditorStringId.CameraEditor_ErrorText_NoDevice:
                    return StringExtension.L10N("应用程序找不到网络摄像机。");
                case EditorStringId.CameraEditor_Refresh:
                    return StringExtension.L10N("刷新");
                case EditorStringId.CameraEditor_RestoreDefaults:
                    return StringExtension.L10N("重置为默认值");
                case EditorStringId.CameraEditor_Resolution:
                    return StringExtension.L10N("决议：");
                case EditorStringId.CameraEditor_SettingsHeaderText:
                    return StringExtension.L10N("相机设置");
                // TakePhoto is the caption and TakePhoto_ToolTip is the longer hover text. The
                // _ToolTip suffix marks a separate enum member, not a variant this method chooses
                // at runtime.
                case EditorStringId.CameraEditor_TakePhoto:
                    return StringExtension.L10N("拍照");
                case EditorStringId.CameraEditor_TakePhoto_ToolTip:
                    return StringExtension.L10N("从相机拍照");
                // Cancel is a general id like Apply and Save. It sits here only by its
                // alphabetical place among the CameraEditor and CharMap ids.
                case EditorStringId.Cancel:
                    return StringExtension.L10N("取消");
                case EditorStringId.CharMap_BtnSelect_Content:
                    return StringExtension.L10N("");
                // Character map texts. Labels are split into a _Text id and a _ToolTip id, and
                // each is looked up on its own, so a label and its tooltip are edited separately.
                case EditorStringId.CharMap_BtnSelect_ToolTip:
                    return StringExtension.L10N("常用字符");
                case EditorStringId.CharMap_CharRange_Any:
                    return StringExtension.L10N("");
                case EditorStringId.CharMap_CharRange_Common:
                    return StringExtension.L10N("特殊字符");
                case EditorStringId.CharMap_CharRangeLabel_Text:
                    return StringExtension.L10N("字符集：");
                case EditorStringId.CharMap_CharRangeLabel_ToolTip:
                    return StringExtension.L10N("过滤器");
                case EditorStringId.CharMap_CurrentFontLabel_ToolTip:
                    return StringExtension.L10N("字体名称");
                case EditorStringId.CharMap_FilterLabel_Text:
                    return StringExtension.L10N("代码搜索：");
                case EditorStringId.CharMap_FilterLabel_ToolTip:
                    return StringExtension.L10N("所有符号");
                // The UnicodeCategory cases. Their id suffixes match, one for one, the names of
                // all 30 members of System.Globalization.UnicodeCategory, from ClosePunctuation to
                // UppercaseLetter, in alphabetical order. Nothing here derives these texts from
                // that enum, so each category's label comes only from its own literal.
                case EditorStringId.CharMap_UnicodeCategory_ClosePunctuation:
                    return StringExtension.L10N("关闭标点");
                case EditorStringId.CharMap_UnicodeCategory_ConnectorPunctuation:
                    return StringExtension.L10N("连接器标点");
                case EditorStringId.CharMap_UnicodeCategory_Control:
                    return StringExtension.L10N("控件");
                case EditorStringId.CharMap_UnicodeCategory_CurrencySymbol:
                    return StringExtension.L10N("货币符号");
                // The quotation marks and the full stop are characters inside the literal, so they
                // are part of the returned category name. The blank line after this case has no
                // effect on the switch.
                case EditorStringId.CharMap_UnicodeCategory_DashPunctuation:
                    return StringExtension.L10N("“破折号标点”。");

                case EditorStringId.CharMap_UnicodeCategory_DecimalDigitNumber:
                    return StringExtension.L10N("“十进制数字”。");

                case EditorStringId.CharMap_UnicodeCategory_EnclosingMark:
                    return StringExtension.L10N("封闭标记”");
                case EditorStringId.CharMap_UnicodeCategory_FinalQuotePunctuation:
                    return StringExtension.L10N("最后引用标点”");
                case EditorStringId.CharMap_UnicodeCategory_Format:
                    return StringExtension.L10N("格式");
                case EditorStringId.CharMap_UnicodeCategory_InitialQuotePunctuation:
                    return StringExtension.L10N("首引号标点");
                case EditorStringId.CharMap_UnicodeCategory_LetterNumber:
                    return StringExtension.L10N("字母编号");
                case EditorStringId.CharMap_UnicodeCategory_LineSeparator:
                    return StringExtension.L10N("行分隔符");
                case EditorStringId.CharMap_UnicodeCategory_LowercaseLetter:
                    return StringExtension.L10N("小写字母");
                case EditorStringId.CharMap_UnicodeCategory_MathSymbol:
                    return StringExtension.L10N("数学符号");
                case EditorStringId.CharMap_UnicodeCategory_ModifierLetter:
                    return StringExtension.L10N("修饰字母");
                case EditorStringId.CharMap_UnicodeCategory_ModifierSymbol:
                    return StringExtension.L10N("修改符号");
                case EditorStringId.CharMap_UnicodeCategory_NonSpacingMark:
                    return StringExtension.L10N("非间距标记");
                case EditorStringId.CharMap_UnicodeCategory_OpenPunctuation:
                    return StringExtension.L10N("打开标点");
                case EditorStringId.CharMap_UnicodeCategory_OtherLetter:
                    return StringExtension.L10N("另一封信");
                case EditorStringId.CharMap_UnicodeCategory_OtherNotAssigned:
                    return StringExtension.L10N("其他未分配");
                case EditorStringId.CharMap_UnicodeCategory_OtherNumber:
                    return StringExtension.L10N("其他号码");
                case EditorStringId.CharMap_UnicodeCategory_OtherPunctuation:
                    return StringExtension.L10N("其他标点");
                case EditorStringId.CharMap_UnicodeCategory_OtherSymbol:
                    return StringExtension.L10N("其他符号");
                case EditorStringId.CharMap_UnicodeCategory_ParagraphSeparator:
                    return StringExtension.L10N("段落分隔符");
                case EditorStringId.CharMap_UnicodeCategory_PrivateUse:
                    return StringExtension.L10N("私人使用");
                case EditorStringId.CharMap_UnicodeCategory_SpaceSeparator:
                    return StringExtension.L10N("空间分隔符");
                case EditorStringId.CharMap_UnicodeCategory_SpacingCombiningMark:
                    return StringExtension.L10N("间距组合标记");
                case EditorStringId.CharMap_UnicodeCategory_Surrogate:
                    return StringExtension.L10N("代理");
                case EditorStringId.CharMap_UnicodeCategory_TitlecaseLetter:
                    return StringExtension.L10N("标题字母");
                case EditorStringId.CharMap_UnicodeCategory_UppercaseLetter:
                    return StringExtension.L10N("大写字母");
                // CommonResource_Error returns a general error word. It is separate from the
                // calculator's CalculatorError_1_Error, which has its own case and its own text.
                case EditorStringId.CommonResource_Error:
                    return StringExtension.L10N("错误");
                // One tooltip for each checkbox glyph state: Checked, Indeterminate and Unchecked.
                // The Unchecked literal is also returned for
                // DataFilter_Unchecked_Accessibility_Name, but the two ids are separate cases.
                case EditorStringId.Checkbox_GlyphToolTipChecked:
                    return StringExtension.L10N("选中的");
                case EditorStringId.Checkbox_GlyphToolTipIndeterminate:
                    return StringExtension.L10N("不确定的");
                case EditorStringId.Checkbox_GlyphToolTipUnchecked:
                    return StringExtension.L10N("未检查的");
                // Color editor texts. Clear and CMYK are captions, and CMYK returns its Latin
                // letters unchanged.
                case EditorStringId.ColorEdit_Clear:
                    return StringExtension.L10N("清除");
                case EditorStringId.ColorEdit_CMYK:
                    return StringExtension.L10N("CMYK");
                // Automatic here and ColorEdit_Common_Deprecated_Automatic below return the same
                // literal, so an editor asking for either member gets the same text. Keeping both
                // cases means neither one falls back to the base localizer.
                case EditorStringId.ColorEdit_Common_Automatic:
                    return StringExtension.L10N("自动的");
                case EditorStringId.ColorEdit_Common_Color:
                    return StringExtension.L10N("颜色");
                // Twelve Common_Color* ids name palette colors: black, blue, dark blue, crimson,
                // green, light blue, light green, orange, purple, red, white and yellow. Each maps
                // to its own literal.
                case EditorStringId.ColorEdit_Common_ColorBlack:
                    return StringExtension.L10N("黑色");
                case EditorStringId.ColorEdit_Common_ColorBlue:
                    return StringExtension.L10N("蓝色");
                case EditorStringId.ColorEdit_Common_ColorBlueDark:
                    return StringExtension.L10N("深蓝色");
                case EditorStringId.ColorEdit_Common_ColorCrimson:
                    return StringExtension.L10N("深红色");
                case EditorStringId.ColorEdit_Common_ColorGreen:
                    return StringExtension.L10N("绿色");
                case EditorStringId.ColorEdit_Common_ColorLightBlue:
                    return StringExtension.L10N("淡蓝色");
                case EditorStringId.ColorEdit_Common_ColorLightGreen:
                    return StringExtension.L10N("淡绿色");
                case EditorStringId.ColorEdit_Common_ColorOrange:
                    return StringExtension.L10N("橙色");
                case EditorStringId.ColorEdit_Common_ColorPurple:
                    return StringExtension.L10N("紫色");
                case EditorStringId.ColorEdit_Common_ColorRed:
                    return StringExtension.L10N("红色");
                case EditorStringId.ColorEdit_Common_ColorWhite:
                    return StringExtension.L10N("白色");
                case EditorStringId.ColorEdit_Common_ColorYellow:
                    return StringExtension.L10N("黄色的");
                // The Deprecated_ ids still receive texts here. Among the shown cases, the texts
                // for no color, recent colors, standard colors and theme colors exist only in this
                // deprecated set.
                case EditorStringId.ColorEdit_Common_Deprecated_Automatic:
                    return StringExtension.L10N("自动的");
                case EditorStringId.ColorEdit_Common_Deprecated_ColorNone:
                    return StringExtension.L10N("没有颜色");
                case EditorStringId.ColorEdit_Common_Deprecated_Recent:
                    return StringExtension.L10N("最新颜色");
                case EditorStringId.ColorEdit_Common_Deprecated_StandardColors:
                    return StringExtension.L10N("标准色");
                case EditorStringId.ColorEdit_Common_Deprecated_ThemeColors:
                    return StringExtension.L10N("主题色");
                // Channel labels for the color editor. Despite the shared HSB_ prefix, these ids
                // cover alpha; red, green and blue; hue, saturation, brightness and light; and the
                // CMYK channels cyan, magenta, yellow and key.
                case EditorStringId.ColorEdit_HSB_AlphaText:
                    return StringExtension.L10N("阿尔法色");
                // HSB_BlueText, HSB_GreenText and HSB_RedText return the same literals as
                // Common_ColorBlue, Common_ColorGreen and Common_ColorRed. Their cases are still
                // independent.
                case EditorStringId.ColorEdit_HSB_BlueText:
                    return StringExtension.L10N("蓝色");
                case EditorStringId.ColorEdit_HSB_BrightnessText:
                    return StringExtension.L10N("亮度");
                case EditorStringId.ColorEdit_HSB_CyanText:
                    return StringExtension.L10N("青色的");
                case EditorStringId.ColorEdit_HSB_GreenText:
                    return StringExtension.L10N("绿色");
                case EditorStringId.ColorEdit_HSB_HueText:
                    return StringExtension.L10N("色调");
                case EditorStringId.ColorEdit_HSB_KeyColorText:
                    return StringExtension.L10N("关键色");
                case EditorStringId.ColorEdit_HSB_LightText:
                    return StringExtension.L10N("轻盈");
                case EditorStringId.ColorEdit_HSB_MagentaText:
                    return StringExtension.L10N("品红");
                case EditorStringId.ColorEdit_HSB_RedText:
                    return StringExtension.L10N("红色");
                case EditorStringId.ColorEdit_HSB_SaturationText:
                    return StringExtension.L10N("饱和");
                case EditorStringId.ColorEdit_HSB_YellowText:
                    return StringExtension.L10N("黄色");
                // ColorEdit_Okay and Common_OK return the same literal, while the plain OK id
                // further down returns the ASCII text ok. The three are separate members, so
                // editing one changes only that id's caption.
                case EditorStringId.ColorEdit_Okay:
                    return StringExtension.L10N("确认");
                case EditorStringId.Common_OK:
                    return StringExtension.L10N("确认");
                // Clipboard command captions. Copy and Cut are separate ids from SelectAllText
                // near the end.
                case EditorStringId.Copy:
                    return StringExtension.L10N("拷贝");
                case EditorStringId.Cut:
                    return StringExtension.L10N("剪切");
                // Custom formatting texts. ABCSampleText returns a fixed Latin sample, and
                // Common_Milliseconds returns the Latin abbreviation MSECs, both unchanged from
                // their literals. The other time units are Chinese words.
                case EditorStringId.CustomFormatting_ABCSampleText:
                    return StringExtension.L10N("ABCXYZ");
                case EditorStringId.CustomFormatting_Common_Hours:
                    return StringExtension.L10N("小时");
                case EditorStringId.CustomFormatting_Common_Milliseconds:
                    return StringExtension.L10N("MSECs");
                case EditorStringId.CustomFormatting_Common_Minutes:
                    return StringExtension.L10N("分钟");
                case EditorStringId.CustomFormatting_Common_Seconds:
                    return StringExtension.L10N("秒");
                // Measurement-unit labels: Currency here, then further down the postfix, prefix
                // and record-type labels. The last three end with a full-width colon that is part
                // of the returned text.
                case EditorStringId.CustomFormatting_Common_TextForMeasurementUnits_Currency:
                    return StringExtension.L10N("货币");
                case EditorStringId.CustomFormatting_ConstantCustomText_CustomText:
                    return StringExtension.L10N("习俗");
                case EditorStringId.CustomFormatting_FormatStringType_DateTime:
                    return StringExtension.L10N("日期时间");
                case EditorStringId.CustomFormatting_FormatStringType_Default:
                    return StringExtension.L10N("默认");
                case EditorStringId.CustomFormatting_FormatStringType_Numeric:
                    return StringExtension.L10N("数字");
                case EditorStringId.CustomFormatting_FormatStringType_Percent:
                    return StringExtension.L10N("百分比");
                case EditorStringId.CustomFormatting_FormatStringType_Special:
                    return StringExtension.L10N("特殊的");
                // The four ..._ErrorNameText ids: a message for invalid display-format text, a
                // one-word text when there is no custom format, and two preview labels for the
                // current value and the examples. The two preview labels end with a full-width
                // colon.
                case EditorStringId.CustomFormatting_InvalidCustomFormattingText_ErrorNameText:
                    return StringExtension.L10N("显示格式文本无效");
                case EditorStringId.CustomFormatting_NoCustomFormattingText_ErrorNameText:
                    return StringExtension.L10N("没有");
                case EditorStringId.CustomFormatting_TextForCurrentValuePreview_ErrorNameText:
                    return StringExtension.L10N("显示格式文本：");
                case EditorStringId.CustomFormatting_TextForExamplesPreview_ErrorNameText:
                    return StringExtension.L10N("例子：");
                case EditorStringId.CustomFormatting_TextForMeasurementUnits_PostFixes:
                    return StringExtension.L10N("后缀：");
                case EditorStringId.CustomFormatting_TextForMeasurementUnits_PrefixFixes:
                    return StringExtension.L10N("前缀：");
                case EditorStringId.CustomFormatting_TextForMeasurementUnits_RecordType:
                    return StringExtension.L10N("添加记录：");
                // Expression editor help. Each DataExplorer_FilterFunction<NAME> id returns a
                // one-line description of the function NAME, keyed by its upper-case name. These
                // texts hold no formatting slots, unlike the _Info ids further down.
                case EditorStringId.DataExplorer_FilterFunctionABS:
                    return StringExtension.L10N("给定数值表达式的绝对正值");
                case EditorStringId.DataExplorer_FilterFunctionACOS:
                    return StringExtension.L10N("返回一个数的反余弦（以弧度表示的角度，其余弦是给定的浮点表达式）");
                // The nine ADD* date functions: ADDDAYS, ADDHOURS, ADDMILLISECONDS, ADDMINUTES,
                // ADDMONTHS, ADDSECONDS, ADDTICKS, ADDTIMESPAN and ADDYEARS. Each text describes a
                // date-time value offset from a given date-time by the named unit.
                case EditorStringId.DataExplorer_FilterFunctionADDDAYS:
                    return StringExtension.L10N("一个日期时间值，该值是指定日期时间之外的指定天数");
                case EditorStringId.DataExplorer_FilterFunctionADDHOURS:
                    return StringExtension.L10N("一个日期时间值，该值是指定日期时间之外的指定小时数。");
                case EditorStringId.DataExplorer_FilterFunctionADDMILLISECONDS:
                    return StringExtension.L10N("一个日期时间值，该值是指定日期时间之外的毫秒数。");
                case EditorStringId.DataExplorer_FilterFunctionADDMINUTES:
                    return StringExtension.L10N("一个日期时间值，该值是指定日期时间之外的分钟数。");
                case EditorStringId.DataExplorer_FilterFunctionADDMONTHS:
                    return StringExtension.L10N("一个日期时间值，该值是指定日期时间之外的指定月数");
                case EditorStringId.DataExplorer_FilterFunctionADDSECONDS:
                    return StringExtension.L10N("距离指定日期时间指定秒数的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionADDTICKS:
                    return StringExtension.L10N("一个日期时间值，该值是指定日期时间之外的指定刻度数");
                case EditorStringId.DataExplorer_FilterFunctionADDTIMESPAN:
                    return StringExtension.L10N("给定时间跨度中远离指定日期时间的日期时间值");
                case EditorStringId.DataExplorer_FilterFunctionADDYEARS:
                    return StringExtension.L10N("返回一个日期时间值，该值是指定的从特定时间日期开始的年数");
                // AND and OR have their own function-help ids. They are apart from the
                // DataFilter_CriteriaOperator And and Or captions further down, which return
                // single words for group operators.
                case EditorStringId.DataExplorer_FilterFunctionAND:
                    return StringExtension.L10N("对两个表达式执行逻辑连接");
                case EditorStringId.DataExplorer_FilterFunctionASCII:
                    return StringExtension.L10N("字符表达式中最左边字符的ASCII代码值");
                case EditorStringId.DataExplorer_FilterFunctionASIN:
                    return StringExtension.L10N("一个数的反正弦（以弧度表示的角度，其正弦为给定的浮点表达式）");
                case EditorStringId.DataExplorer_FilterFunctionATN:
                    return StringExtension.L10N("一个数的反正切值（以弧度表示的角度，其反正切值是给定的浮点表达式）");
                case EditorStringId.DataExplorer_FilterFunctionATN2:
                    return StringExtension.L10N("其正切为两个指定数字的商（以弧度表示）的角度");
                case EditorStringId.DataExplorer_FilterFunctionAVG:
                    return StringExtension.L10N("计算集合中值的平均值");
                case EditorStringId.DataExplorer_FilterFunctionBETWEEN:
                    return StringExtension.L10N("如果值大于或等于第一个操作数且小于或等于第二个操作数，则返回正确。");
                // BINTOINT64's text speaks of two 32-bit numbers combined into an int64. The
                // digits 32 and 64 are plain characters in the literal, not formatting slots.
                case EditorStringId.DataExplorer_FilterFunctionBINTOINT64:
                    return StringExtension.L10N("包含两个指定32位数字的整数的int64");
                // The BITAND and BITXOR ids carry an operator-group suffix, _BinaryOperators or
                // _LogicalOperators. BITAND also has a separate _ExtendedHelp id with a longer
                // text, so its short and long help are edited independently.
                case EditorStringId.DataExplorer_FilterFunctionBITAND_BinaryOperators:
                    return StringExtension.L10N("在两个整数值之间执行位逻辑与运算");
                case EditorStringId.DataExplorer_FilterFunctionBITAND_BinaryOperators_ExtendedHelp:
                    return StringExtension.L10N("将第一个操作数的每个位与第二个操作数的相应位进行比较。如果任一位为1，则相应的结果位设置为1。否则，相应的结果位设置为0。");
                case EditorStringId.DataExplorer_FilterFunctionBITXOR_LogicalOperators:
                    // A trailing space after the final full stop is part of the literal, and so of
                    // the returned text. GreaterThan_ComparisonOperators below has one as well.
                    return StringExtension.L10N("对两个布尔表达式执行逻辑排除，或对两个数值表达式执行位排除。 ");
                case EditorStringId.DataExplorer_FilterFunctionCEILING:
                    return StringExtension.L10N("大于或等于给定数值表达式的最小整数");
                case EditorStringId.DataExplorer_FilterFunctionCHAR:
                    return StringExtension.L10N("将integerascicode转换为字符");
                // CHARINDEX has one id per overload, suffixed by parameter count (_3Parameters,
                // _4Parameters). ROUND, REMOVE and SUBSTR below follow the same scheme, so each
                // overload's help is a separate case.
                case EditorStringId.DataExplorer_FilterFunctionCHARINDEX_3Parameters:
                    return StringExtension.L10N("string2中string1的起始位置，从零字符位置开始到字符串的结尾");
                case EditorStringId.DataExplorer_FilterFunctionCHARINDEX_4Parameters:
                    return StringExtension.L10N("string2中string1的起始位置，从字母起始位置开始");
                case EditorStringId.DataExplorer_FilterFunctionCIF:
                    return StringExtension.L10N("字符串的当前值concatenation含与任何额外的字符串的字符串");
                // Constants, and further down Fields, Functions, Operators, Parameters and
                // Variables, are single-word category names rather than function help. They sit
                // among the function ids only by alphabetical position.
                case EditorStringId.DataExplorer_FilterFunctionConstants:
                    return StringExtension.L10N("常数");
                case EditorStringId.DataExplorer_FilterFunctionCONTAINS:
                    return StringExtension.L10N("返回true如果在字符串子串的发生；否则，返回false");
                case EditorStringId.DataExplorer_FilterFunctionCOS:
                    return StringExtension.L10N("定义的弧度角余弦");
                case EditorStringId.DataExplorer_FilterFunctionCOSH:
                    return StringExtension.L10N("定义的双曲余弦弧度角");
                case EditorStringId.DataExplorer_FilterFunctionCOUNT:
                    return StringExtension.L10N("对象的集合数量");
                // CURRENTROW's text states that the row index is zero-based. That statement is
                // help text only and does not change any index in this method.
                case EditorStringId.DataExplorer_FilterFunctionCURRENTROW:
                    return StringExtension.L10N("当前的日期列在该指数中的数据源。请注意，这是基于零的索引");
                // The DATEDIFF* group has eight cases, for DAY, HOUR, MILLISECOND, MINUTE, MONTH,
                // SECOND, TICK and YEAR. Each text describes a count of unit boundaries between
                // two date values.
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFDAY:
                    return StringExtension.L10N("两天之间的边界的非空的日期");
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFHOUR:
                    return StringExtension.L10N("返回在两个不为0时间边界下小时数");
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFMILLISECOND:
                    return StringExtension.L10N("返回在两个不为0的时间边界下毫秒数");
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFMINUTE:
                    return StringExtension.L10N("返回两个不为0时间的边界的分钟数。");
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFMONTH:
                    return StringExtension.L10N("返回两个不为0时间的边界的月数。");
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFSECOND:
                    return StringExtension.L10N("返回两个不为0时间的边界的秒数。");
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFTICK:
                    return StringExtension.L10N("返回两个不为0时间的边界的tick数。");
                case EditorStringId.DataExplorer_FilterFunctionDATEDIFFYEAR:
                    return StringExtension.L10N("返回两个不为0时间的边界的年数。");
                case EditorStringId.DataExplorer_FilterFunctionDivision_BinaryOperators:
                    return StringExtension.L10N("将第一个操作数除以第二个操作数");
                case EditorStringId.DataExplorer_FilterFunctionENDSWITH:
                    return StringExtension.L10N("返回true如果字符串末尾匹配endstring；否则，返回false");
                case EditorStringId.DataExplorer_FilterFunctionEQUALS:
                    return StringExtension.L10N("返回true，如果有两个操作数相同；否则，它返回false");
                case EditorStringId.DataExplorer_FilterFunctionEXISTS:
                    return StringExtension.L10N("决定是否存在的对象的集合");
                case EditorStringId.DataExplorer_FilterFunctionEXP:
                    return StringExtension.L10N("返回浮点表达的指数值");
                // False here, True near the end and NULL further down each describe one constant
                // of the expression language. The three have separate help ids.
                case EditorStringId.DataExplorer_FilterFunctionFalse:
                    return StringExtension.L10N("Boolean值的错误值");
                // Field_Info carries a {0} slot after the full-width colon. Passed to
                // string.Format with one argument, for example the type name Int32, it yields
                // 这个类型是：Int32. Without formatting, the braces and the digit remain in the text as
                // written.
                case EditorStringId.DataExplorer_FilterFunctionField_Info:
                    return StringExtension.L10N("这个类型是：{0}");
                case EditorStringId.DataExplorer_FilterFunctionFields:
                    return StringExtension.L10N("属性");
                case EditorStringId.DataExplorer_FilterFunctionFLOOR:
                    return StringExtension.L10N("最大的整数小于或等于给定数字的表达");
                // Category headers for the expression editor's function list: functions,
                // aggregate, all, date-time, logical, math and string. The parentheses around the
                // All text are characters of the literal, so they are returned with it.
                case EditorStringId.DataExplorer_FilterFunctions:
                    return StringExtension.L10N("函数式");
                case EditorStringId.DataExplorer_FilterFunctionsAggregate:
                    return StringExtension.L10N("合计");
                case EditorStringId.DataExplorer_FilterFunctionsAll:
                    return StringExtension.L10N("(全部)");
                case EditorStringId.DataExplorer_FilterFunctionsDateTime:
                    return StringExtension.L10N("日期时间");
                case EditorStringId.DataExplorer_FilterFunctionsLogical:
                    return StringExtension.L10N("逻辑");
                case EditorStringId.DataExplorer_FilterFunctionsMath:
                    return StringExtension.L10N("数学");
                case EditorStringId.DataExplorer_FilterFunctionsString:
                    return StringExtension.L10N("字符串");
                // The GET* group describes extracting one part of a date-time. It has eleven
                // cases: date, day, day of week, day of year, hour, millisecond, minute, month,
                // second, time of day in ticks, and year.
                case EditorStringId.DataExplorer_FilterFunctionGETDATE:
                    return StringExtension.L10N("从定义的日期时间中提取日期");
                case EditorStringId.DataExplorer_FilterFunctionGETDAY:
                    return StringExtension.L10N("从定义的日期时间中提取一天");
                case EditorStringId.DataExplorer_FilterFunctionGETDAYOFWEEK:
                    return StringExtension.L10N("从定义的日期时间中提取一周中的某一天");
                case EditorStringId.DataExplorer_FilterFunctionGETDAYOFYEAR:
                    return StringExtension.L10N("从定义的日期时间中提取一年中的某一天");
                case EditorStringId.DataExplorer_FilterFunctionGETHOUR:
                    return StringExtension.L10N("从定义的日期时间提取一小时");
                case EditorStringId.DataExplorer_FilterFunctionGETMILLISECOND:
                    return StringExtension.L10N("从定义的日期时间提取毫秒数");
                case EditorStringId.DataExplorer_FilterFunctionGETMINUTE:
                    return StringExtension.L10N("从定义的日期时间提取分钟数");
                case EditorStringId.DataExplorer_FilterFunctionGETMONTH:
                    return StringExtension.L10N("从定义的时间日期中提取一个月");
                case EditorStringId.DataExplorer_FilterFunctionGETSECOND:
                    return StringExtension.L10N("从定义的时间日期中提取秒");
                case EditorStringId.DataExplorer_FilterFunctionGETTICKOFDAY:
                    return StringExtension.L10N("从定义的日期时间中提取一天中的时间，单位为嘀嗒");
                case EditorStringId.DataExplorer_FilterFunctionGETYEAR:
                    return StringExtension.L10N("从定义的日期时间中提取一年");
                case EditorStringId.DataExplorer_FilterFunctionGreaterThan_ComparisonOperators:
                    return StringExtension.L10N("大于运算符，用于比较表达式。 ");
                case EditorStringId.DataExplorer_FilterFunctionGreaterThanOrEqual_ComparisonOperators:
                    return StringExtension.L10N("大于或等于运算符。用于比较表达式。");
                // Column_Info's only slot is {2}. A composite format reads the third argument for
                // that slot, so string.Format needs at least three arguments here. For example,
                // (a, b, "Int32") gives 此字段的类型为：Int32, and fewer arguments make string.Format
                // throw FormatException.
                case EditorStringId.DataExplorer_FilterFunctionColumn_Info:
                    return StringExtension.L10N("此字段的类型为：{2}");
                case EditorStringId.DataExplorer_FilterFunctionHasProperty:
                    return StringExtension.L10N("测试对象中是否存在属性");
                case EditorStringId.DataExplorer_FilterFunctionIIF:
                    return StringExtension.L10N("根据布尔表达式的计算结果，返回truepart或falsepart");
                case EditorStringId.DataExplorer_FilterFunctionINSERT:
                    return StringExtension.L10N("在startposition指定的位置将string2插入到string1中");
                // The IsThisMonth family. The unsuffixed id returns the April text. Suffixed ids
                // cover the other months by three-letter English abbreviation, plus the relative
                // periods: last and next month, last and next year, this month, week and year, and
                // year to date. No _Apr suffix appears among these cases.
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth:
                    return StringExtension.L10N("如果指定日期在4月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Aug:
                    return StringExtension.L10N("如果指定日期在8月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Dec:
                    return StringExtension.L10N("如果指定日期在12月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Feb:
                    return StringExtension.L10N("如果指定日期在2月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Jan:
                    return StringExtension.L10N("如果指定日期在1月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Jul:
                    return StringExtension.L10N("如果指定日期在7月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Jun:
                    return StringExtension.L10N("如果指定日期在6月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_LastMonth:
                    return StringExtension.L10N("如果指定的日期在上个月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_LastYear:
                    return StringExtension.L10N("如果指定日期在上一年内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Mar:
                    return StringExtension.L10N("如果指定日期在3月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_May:
                    return StringExtension.L10N("如果指定日期在5月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_NextMonth:
                    return StringExtension.L10N("如果指定的日期在下个月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_NextYear:
                    return StringExtension.L10N("如果指定日期在下一年内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Nov:
                    return StringExtension.L10N("");
                // ISNULL, ISNULLOREMPTY and IsToday_True sit between the month cases but are
                // unrelated ids. The switch gives the same results wherever they appear.
                case EditorStringId.DataExplorer_FilterFunctionISNULL:
                    return StringExtension.L10N("如果指定的值为空，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionISNULLOREMPTY:
                    return StringExtension.L10N("如果指定的字符串对象为空或为空字符串，则返回true；否则返回false");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Oct:
                    return StringExtension.L10N("如果指定日期在10月内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsToday_True:
                    return StringExtension.L10N("如果指定的日期时间值在同一天内，则返回true");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_Sep:
                    return StringExtension.L10N("如果指定日期在9月内，则返回true");
                // ThisMonth, ThisWeek and ThisYear return short period names.
                // DynamicDates_ThisMonth and DynamicDates_ThisYear below return the same words.
                // DynamicDates_ThisWeek uses a different word for the week.
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_ThisMonth:
                    return StringExtension.L10N("这个月");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_ThisWeek:
                    return StringExtension.L10N("这周");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_ThisYear:
                    return StringExtension.L10N("今年");
                case EditorStringId.DataExplorer_FilterFunctionIsThisMonth_YearToDate:
                    return StringExtension.L10N("如果指定的日期在本年迄今期间内（从本年的第一天开始，一直到当前日期），则返回true");
                case EditorStringId.DataExplorer_FilterFunctionLEN:
                    return StringExtension.L10N("返回一个整数，该整数包含字符串中的字符数或存储变量所需的名义字节数");
                case EditorStringId.DataExplorer_FilterFunctionLessThan_ComparisonOperators:
                    return StringExtension.L10N("小于运算符。用于比较表达式。");
                case EditorStringId.DataExplorer_FilterFunctionLessThanOrEqual_ComparisonOperators:
                    return StringExtension.L10N("小于或等于运算符。用于比较表达式。");
                // LIKE's help is the longest function description here, with several sentences in
                // one literal. Editing any sentence means editing this single string.
                case EditorStringId.DataExplorer_FilterFunctionLIKE:
                    return StringExtension.L10N("将字符串与模式进行比较。如果字符串的值与模式匹配，则结果为真。如果字符串与模式不匹配，则结果为假。如果字符串和模式都是空字符串，则结果为真。");
                // The FunctionList ids describe date constants of the expression language, from
                // DAYAFTERTOMORROW to YESTERDAY. Each text names a single date-time value, such as
                // the first day of last month or the current moment.
                case EditorStringId.DataExplorer_FilterFunctionListDAYAFTERTOMORROW:
                    return StringExtension.L10N("返回与后天相对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListLASTMONTHBEGIN:
                    return StringExtension.L10N("返回与上个月的第一天对应的日期时间值");
                case EditorStringId.DataExplorer_FilterFunctionListLASTWEEKBEGIN:
                    return StringExtension.L10N("返回与上周第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListLASTYEARBEGIN:
                    return StringExtension.L10N("返回与上一年的第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListNEXTMONTHBEGIN:
                    return StringExtension.L10N("返回下个月第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListNEXTWEEKBEGIN:
                    return StringExtension.L10N("返回与下一周的第一天对应的日期时间值");
                case EditorStringId.DataExplorer_FilterFunctionListNEXTYEARBEGIN:
                    return StringExtension.L10N("返回与下一年的第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListNOW:
                    return StringExtension.L10N("返回与当前时间点对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListTHISMONTHBEGIN:
                    return StringExtension.L10N("返回与当月第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListTHISWEEKBEGIN:
                    return StringExtension.L10N("返回与当前周的第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListTHISYEARBEGIN:
                    return StringExtension.L10N("返回与当前年份第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListTODAY:
                    return StringExtension.L10N("返回与今天对应的日期时间值");
                case EditorStringId.DataExplorer_FilterFunctionListTOMORROW:
                    return StringExtension.L10N("返回与明天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListWEEKAFTERNEXTWEEK:
                    return StringExtension.L10N("返回与下月的第一天对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListWEEKAFTERTODAY:
                    return StringExtension.L10N("返回与下周之后的第一天相对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListYEARAFTERNEXTYEAR:
                    return StringExtension.L10N("返回与下一年的第一天相对应的日期时间值。");
                case EditorStringId.DataExplorer_FilterFunctionListYEARBEFORELASTYEAR:
                    return StringExtension.L10N("返回与一年前一天对应的日期时间值");
                case EditorStringId.DataExplorer_FilterFunctionListYESTERDAY:
                    return StringExtension.L10N("返回与昨天对应的日期时间值。");
                // LOG, LOG10 and LOGN cover the natural, base-10 and arbitrary-base logarithms,
                // each with its own id.
                case EditorStringId.DataExplorer_FilterFunctionLOG:
                    return StringExtension.L10N("返回指定数字的自然对数。");
                case EditorStringId.DataExplorer_FilterFunctionLOG10:
                    return StringExtension.L10N("返回指定数字的以10为底的对数");
                case EditorStringId.DataExplorer_FilterFunctionLOGN:
                    return StringExtension.L10N("返回指定基数中指定数字的对数。");
                case EditorStringId.DataExplorer_FilterFunctionLower:
                    return StringExtension.L10N("返回小写字符串");
                // MAX and MIN each have a short _Aggregate text and a longer _ExtendedHelp text.
                // The two levels of help come from separate cases and can differ.
                case EditorStringId.DataExplorer_FilterFunctionMAX_Aggregate:
                    return StringExtension.L10N("从指定值返回最大值");
                case EditorStringId.DataExplorer_FilterFunctionMAX_Aggregate_MaximunValue_ExtendedHelp:
                    return StringExtension.L10N("返回集合中的最大表达式值。");
                case EditorStringId.DataExplorer_FilterFunctionMIN_Aggregate:
                    return StringExtension.L10N("从指定值返回最小值。");
                case EditorStringId.DataExplorer_FilterFunctionMIN_Aggregate_MinimumValue_ExtendedHelp:
                    return StringExtension.L10N("返回集合中的最小表达式值。");
                // Arithmetic operator help. Minus, Modulo and Multiplication carry the
                // _BinaryOperators suffix, like Division and Plus, while Not and NotEqual carry
                // _UnaryOperators. The suffix is part of each member name and has no effect on
                // which branch is chosen.
                case EditorStringId.DataExplorer_FilterFunctionMinus_BinaryOperators:
                    return StringExtension.L10N("找出两个数字之间的差异");
                case EditorStringId.DataExplorer_FilterFunctionModulo_BinaryOperators:
                    return StringExtension.L10N("将一个数值表达式除以另一个数值表达式所得的余数（模数）");
                case EditorStringId.DataExplorer_FilterFunctionMultiplication_BinaryOperators:
                    return StringExtension.L10N("将两个表达式的值相乘");
                case EditorStringId.DataExplorer_FilterFunctionNot_UnaryOperators:
                    return StringExtension.L10N("对表达式执行逻辑非");
                // The words for true and false are wrapped in Chinese quotation marks inside the
                // literal, so the returned text contains those marks.
                case EditorStringId.DataExplorer_FilterFunctionNotEqual_UnaryOperators:
                    return StringExtension.L10N("如果操作数的值不同，则返回“真”；否则返回“假”");
                case EditorStringId.DataExplorer_FilterFunctionNOW:
                    return StringExtension.L10N("返回当前系统日期和时间");
                case EditorStringId.DataExplorer_FilterFunctionNULL:
                    return StringExtension.L10N("表示空引用，不引用任何对象");
                case EditorStringId.DataExplorer_FilterFunctionOperators:
                    return StringExtension.L10N("运算符");
                case EditorStringId.DataExplorer_FilterFunctionOR:
                    return StringExtension.L10N("对两个布尔表达式执行逻辑析取");
                // The four PAD texts: PADLEFT and PADLEFTCHARACTER describe padding with spaces or
                // with a given character, and PADRIGHT and PADRIGHTCHARACTER are their
                // right-aligning counterparts. Each is a separate case.
                case EditorStringId.DataExplorer_FilterFunctionPADLEFT:
                    return StringExtension.L10N("左对齐定义的字符串中的字符，将其左侧空白字符填充到指定的总长度");
                case EditorStringId.DataExplorer_FilterFunctionPADLEFTCHARACTER:
                    return StringExtension.L10N("左对齐定义的字符串中的字符，将指定字符的左侧填充到指定的总长度");
                case EditorStringId.DataExplorer_FilterFunctionPADRIGHT:
                    return StringExtension.L10N("右对齐定义的字符串中的字符，将其左侧空白字符填充到指定的总长度");
                case EditorStringId.DataExplorer_FilterFunctionPADRIGHTCHARACTER:
                    return StringExtension.L10N("右对齐定义的字符串中的字符，将指定字符的左侧填充到指定的总长度");
                // Parameter_Info has a single {0} slot, like Field_Info. With string.Format and
                // the argument Double, it becomes 此参数的类型为：Double.
                case EditorStringId.DataExplorer_FilterFunctionParameter_Info:
                    return StringExtension.L10N("此参数的类型为：{0}");
                case EditorStringId.DataExplorer_FilterFunctionParameters:
                    return StringExtension.L10N("参数");
                // Plus describes both numeric addition and string concatenation in one text, so
                // both meanings change together when this literal is edited.
                case EditorStringId.DataExplorer_FilterFunctionPlus_BinaryOperators:
                    return StringExtension.L10N("将一个数值表达式的值添加到另一个数值表达式，或连接两个字符串");
                case EditorStringId.DataExplorer_FilterFunctionPOWER:
                    return StringExtension.L10N("将指定的数字返回到指定的幂");
                case EditorStringId.DataExplorer_FilterFunctionREMOVE_2Parameters:
                    return StringExtension.L10N("删除此实例中从指定位置开始的所有字符");
                case EditorStringId.DataExplorer_FilterFunctionREMOVE_3Parameter:
                    return StringExtension.L10N("从此实例中删除指定数量的字符，从指定位置开始");
                case EditorStringId.DataExplorer_FilterFunctionREPLACE:
                    return StringExtension.L10N("返回string1的副本，其中substring2已被string3替换");
                case EditorStringId.DataExplorer_FilterFunctionREVERSE:
                    return StringExtension.L10N("反转字符串中元素的顺序");
                // RND's text gives the result range as at least zero and below one, the half-open
                // interval [0, 1).
                case EditorStringId.DataExplorer_FilterFunctionRND:
                    return StringExtension.L10N("返回小于1但大于或等于零的随机数");
                // ROUND has a one-parameter and a two-parameter id. Only the second text mentions
                // a number of decimal places.
                case EditorStringId.DataExplorer_FilterFunctionROUND_1Parameter:
                    return StringExtension.L10N("将给定值求出为最接近的整数");
                case EditorStringId.DataExplorer_FilterFunctionROUND_2Parameters:
                    return StringExtension.L10N("将给定值求出为最接近的整数或指定的小数位数。");
                case EditorStringId.DataExplorer_FilterFunctionROW_COUNT:
                    return StringExtension.L10N("返回数据源中数据行的总数");
                // SIGN's text lists the three possible results, +1, 0 and -1, inside the literal.
                // These are characters of the text, not values computed here.
                case EditorStringId.DataExplorer_FilterFunctionSIGN:
                    return StringExtension.L10N("返回给定表达式的正（+1）、零（0）或负（-1）符号");
                case EditorStringId.DataExplorer_FilterFunctionSIN:
                    return StringExtension.L10N("返回以弧度定义的角度正弦值");
                case EditorStringId.DataExplorer_FilterFunctionSINGLE_Aggregate:
                    return StringExtension.L10N("从集合中返回单个对象");
                case EditorStringId.DataExplorer_FilterFunctionSINH:
                    return StringExtension.L10N("返回以弧度定义的角度的双曲正弦值");
                case EditorStringId.DataExplorer_FilterFunctionSQRT:
                    return StringExtension.L10N("返回给定数字的平方根");
                case EditorStringId.DataExplorer_FilterFunctionSTARTSWITH:
                    return StringExtension.L10N("如果字符串的开头与StartString匹配，则返回true；否则返回false");
                case EditorStringId.DataExplorer_FilterFunctionSUBSTR_2Parameter:
                    return StringExtension.L10N("从字符串检索子字符串。子字符串从start位置开始");
                case EditorStringId.DataExplorer_FilterFunctionSUBSTR_3Parameter:
                    return StringExtension.L10N("从字符串检索子字符串。子字符串从start位置开始，并具有指定的长度");
                case EditorStringId.DataExplorer_FilterFunctionSUM_Aggregate:
                    return StringExtension.L10N("返回集合中所有表达式值的总和");
                case EditorStringId.DataExplorer_FilterFunctionTAN:
                    return StringExtension.L10N("返回以弧度定义的角度的正切值");
                case EditorStringId.DataExplorer_FilterFunctionTANH:
                    return StringExtension.L10N("返回以弧度定义的角度的双曲正切值");
                // Title returns the expression editor's heading, while the other FilterFunction
                // ids hold help entries or category names.
                case EditorStringId.DataExplorer_FilterFunctionTitle:
                    return StringExtension.L10N("表达式编辑器");
                // The help text for Today states that the result is midnight of the current date,
                // whatever the time of day.
                case EditorStringId.DataExplorer_FilterFunctionToday:
                    return StringExtension.L10N("返回当前日期。无论实际时间如何，此函数都返回当前日期的午夜");
                case EditorStringId.DataExplorer_FilterFunctionToDECIMAL:
                    return StringExtension.L10N("将值转换为等效的十进制数");
                case EditorStringId.DataExplorer_FilterFunctionToDOUBLE:
                    return StringExtension.L10N("将值转换为等效的64位双精度浮点数");
                case EditorStringId.DataExplorer_FilterFunctionToFLOAT:
                    return StringExtension.L10N("将值转换为等效的32位单精度浮点数");
                case EditorStringId.DataExplorer_FilterFunctionToINT32:
                    return StringExtension.L10N("将值转换为等效的32位有符号整数");
                case EditorStringId.DataExplorer_FilterFunctionToINT64:
                    return StringExtension.L10N("将值转换为等效的64位有符号整数");
                case EditorStringId.DataExplorer_FilterFunctionToSTR:
                    return StringExtension.L10N("返回对象的字符串表示形式");
                case EditorStringId.DataExplorer_FilterFunctionTrim:
                    return StringExtension.L10N("从字符串中删除所有前导和尾随空格字符");
                case EditorStringId.DataExplorer_FilterFunctionTrue:
                    return StringExtension.L10N("表示布尔真值");
                case EditorStringId.DataExplorer_FilterFunctionUpper:
                    return StringExtension.L10N("以大写形式返回字符串");
                case EditorStringId.DataExplorer_FilterFunctionUTCNOW:
                    return StringExtension.L10N("返回当前系统日期和时间，以UTC表示");
                case EditorStringId.DataExplorer_FilterFunctionVariables:
                    return StringExtension.L10N("变量");
                // Filter editor texts. BetweenDates is its own id. The BinaryOperationTypes ids
                // that follow return operator names such as begins with, between, contains and
                // equals.
                case EditorStringId.DataExplorer_Filtering_BetweenDates:
                    return StringExtension.L10N("任务");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_BeginsWith:
                    return StringExtension.L10N("开始于");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_Between:
                    return StringExtension.L10N("介于");
                // Between and BetweenAnd split a between condition into two words: the operator
                // name and the joining word for and. Filtering_Condition_Between and
                // DataFilter_CriteriaOperator_And further down return that same joining word.
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_BetweenAnd:
                    return StringExtension.L10N("和");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_Contains:
                    return StringExtension.L10N("包含");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_DoesNotContain:
                    return StringExtension.L10N("不包含");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_DoesNotEqual:
                    return StringExtension.L10N("不平等");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_EndsWith:
                    return StringExtension.L10N("结束于");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_Equals:
                    return StringExtension.L10N("等于");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_GreaterThan:
                    return StringExtension.L10N("大于");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_GreaterThanOrEqualTo:
                    return StringExtension.L10N("大于或等于");
                // Date-range operator names relative to the present, such as after this year,
                // earlier or later this week, month or year, and next week. Each is a distinct id.
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsAfterThisYear:
                    return StringExtension.L10N("今年以后");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsBeforeThisMonth:
                    return StringExtension.L10N("这个月早些时候");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsBeforeThisWeek:
                    return StringExtension.L10N("本周早些时候");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsBeforeThisYear:
                    return StringExtension.L10N("今年早些时候");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsEarlierThisWeek:
                    return StringExtension.L10N("是上周");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsLaterThisMonth:
                    return StringExtension.L10N("这个月晚些时候");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsLaterThisWeek:
                    return StringExtension.L10N("是这个星期晚些时候");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsLaterThisYear:
                    return StringExtension.L10N("今年晚些时候");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsNextWeek:
                    return StringExtension.L10N("下周");
                // Null and whitespace checks: IsNotNull, IsNotNullOrWhiteSpace, IsNull and
                // IsNullOrWhiteSpace. Filtering_IsNotNull and UnaryOperationTypes_IsNull further
                // down are different ids with their own wording.
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsNotNull:
                    return StringExtension.L10N("不是空的");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsNotNullOrWhiteSpace:
                    return StringExtension.L10N("不是空白");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsNull:
                    return StringExtension.L10N("是空的");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsNullOrWhiteSpace:
                    return StringExtension.L10N("是空白的");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsPriorThisYear:
                    return StringExtension.L10N("在今年之前");
                // IsToday here, DynamicDates_Today and SimpleStatic_TodaysDate all return the same
                // word. IsTomorrow and IsYesterday match their DynamicDates counterparts. All of
                // them stay separate cases.
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsToday:
                    return StringExtension.L10N("今天");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsTomorrow:
                    return StringExtension.L10N("明天");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_IsYesterday:
                    return StringExtension.L10N("昨天");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_LessThan:
                    return StringExtension.L10N("小于");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_LessThanOrEqualTo:
                    return StringExtension.L10N("小于或等于");
                case EditorStringId.DataExplorer_Filtering_BinaryOperationTypes_Like:
                    return StringExtension.L10N("就像");
                // Dynamic date names, from the day after tomorrow through this week and two weeks
                // away to yesterday. Each is a distinct case.
                case EditorStringId.DataExplorer_Filtering_DynamicDates_DayAfterTomorrow:
                    return StringExtension.L10N("后天");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_LastWeek:
                    return StringExtension.L10N("上周");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_NextMonth:
                    return StringExtension.L10N("下个月");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_NextWeek:
                    return StringExtension.L10N("下个星期");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_NextYear:
                    return StringExtension.L10N("明年");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_Now:
                    return StringExtension.L10N("现在");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_ThisMonth:
                    return StringExtension.L10N("这个月");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_ThisWeek:
                    return StringExtension.L10N("本周");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_ThisYear:
                    return StringExtension.L10N("今年");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_Today:
                    return StringExtension.L10N("今天");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_Tomorrow:
                    return StringExtension.L10N("明天");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_TwoWeeksAway:
                    return StringExtension.L10N("两个星期后");
                case EditorStringId.DataExplorer_Filtering_DynamicDates_Yesterday:
                    return StringExtension.L10N("昨天");
                case EditorStringId.DataExplorer_Filtering_ErrorTip_NoClauseCouldBeFound:
                    return StringExtension.L10N("一点也不");
                case EditorStringId.DataExplorer_Filtering_ErrorTip_NotIn:
                    return StringExtension.L10N("不在");
                case EditorStringId.DataExplorer_Filtering_ErrorTip_NotLike:
                    return StringExtension.L10N("不像");
                // ExpressionContainsInvalidChar has two slots: {0} after the word for line and {1}
                // after the word for character. string.Format(text, 3, 7) reads
                // 指定的表达式包含无效符号（行3，字符7）. The arguments must come in that order, or the two numbers
                // trade places.
                case EditorStringId.DataExplorer_Filtering_ErrorText_ExpressionContainsInvalidChar:
                    return StringExtension.L10N("指定的表达式包含无效符号（行{0}，字符{1}）");
                case EditorStringId.DataExplorer_Filtering_ErrorText_ExpressionNotValid:
                    return StringExtension.L10N("指定的表达式无效");
                // FilterCondition ids return operator symbols. Most are ASCII operators passed
                // through unchanged, while BETWEEN and Like return words. NotEq returns the
                // two-character <>.
                case EditorStringId.DataExplorer_Filtering_FilterCondition_BETWEEN:
                    return StringExtension.L10N("之间");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_BitAnd:
                    return StringExtension.L10N("&");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_BitOr:
                    return StringExtension.L10N("|");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_BitXor:
                    return StringExtension.L10N("^");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_Division:
                    return StringExtension.L10N("/");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_EQ:
                    return StringExtension.L10N("=");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_GT:
                    return StringExtension.L10N(">");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_GTE:
                    return StringExtension.L10N(">=");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_LT:
                    return StringExtension.L10N("<");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_LTE:
                    return StringExtension.L10N("<=");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_Like:
                    return StringExtension.L10N("像");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_Minus:
                    return StringExtension.L10N("-");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_Modulo:
                    return StringExtension.L10N("%");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_Multiplication:
                    return StringExtension.L10N("*");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_NotEq:
                    return StringExtension.L10N("<>");
                case EditorStringId.DataExplorer_Filtering_FilterCondition_Plus:
                    return StringExtension.L10N("+");
                // Three ids return the same word for contains: BinaryOperationTypes_Contains,
                // Filtering_Contain_Condition and IDS_Filtering_Contains.
                // BinaryOperationTypes_DoesNotContain and Filtering_DoesNotContain_Condition
                // likewise share one literal.
                case EditorStringId.DataExplorer_Filtering_Filtering_Contain_Condition:
                    return StringExtension.L10N("包含");
                case EditorStringId.DataExplorer_Filtering_IDS_Filtering_Contains:
                    return StringExtension.L10N("包含");
                case EditorStringId.DataExplorer_Filtering_Filtering_NoOrEmpty:
                    return StringExtension.L10N("没有或为空");
                case EditorStringId.DataExplorer_Filtering_Filtering_Condition_BeginsWith:
                    return StringExtension.L10N("开始于");
                case EditorStringId.DataExplorer_Filtering_Filtering_Condition_Between:
                    return StringExtension.L10N("和");
                case EditorStringId.DataExplorer_Filtering_Filtering_Condition_Or:
                    return StringExtension.L10N("或");
                case EditorStringId.DataExplorer_Filtering_Filtering_DoesNotContain_Condition:
                    return StringExtension.L10N("不包含");
                case EditorStringId.DataExplorer_Filtering_Filtering_IsNotNull:
                    return StringExtension.L10N("不为空");
                case EditorStringId.DataExplorer_Filtering_Filtering_Condition_NotLike:
                    return StringExtension.L10N("不像");
                // Unary operator texts: ~ for bitwise not, - and + for sign, a word for is-null,
                // and the Latin word Not for logical negation, returned unchanged from its
                // literal.
                case EditorStringId.DataExplorer_Filtering_Filtering_UnaryOperationTypes_BitwiseNotOperator:
                    return StringExtension.L10N("~");
                case EditorStringId.DataExplorer_Filtering_Filtering_UnaryOperationTypes_IsNull:
                    return StringExtension.L10N("为空");
                case EditorStringId.DataExplorer_Filtering_Filtering_UnaryOperationTypes_MinusOperator:
                    return StringExtension.L10N("-");
                case EditorStringId.DataExplorer_Filtering_Filtering_UnaryOperationTypes_Not:
                    return StringExtension.L10N("Not");
                case EditorStringId.DataExplorer_Filtering_Filtering_UnaryOperationTypes_PlusOperator:
                    return StringExtension.L10N("+");
                case EditorStringId.DataExplorer_Filtering_TimelineOperators:
                    return StringExtension.L10N("时间运算符");
                // Accessibility names for the filter's check states. Checked here returns a
                // different word from Checkbox_GlyphToolTipChecked, while the two Unchecked ids
                // share one text.
                case EditorStringId.DataFilter_Checked_Accessibility_Name:
                    return StringExtension.L10N("检查的");
                case EditorStringId.DataFilter_Unchecked_Accessibility_Name:
                    return StringExtension.L10N("未检查的");
                case EditorStringId.DataFilter_AddCondition_SearchText:
                    return StringExtension.L10N("");
                // DataFilter tooltips and group-operator captions. CriteriaOperator And, NAnd, NOr
                // and Or name four group operators. NAnd and NOr are the negated forms, returned
                // as not-and and not-or.
                case EditorStringId.DataFilter_AddCondition_ToolTip:
                    return StringExtension.L10N("增加条件");
                case EditorStringId.DataFilter_AddGroup_ToolTip:
                    return StringExtension.L10N("加为一组");
                case EditorStringId.DataFilter_CriteriaOperator_And:
                    return StringExtension.L10N("和");
                case EditorStringId.DataFilter_ClearAll_ToolTip:
                    return StringExtension.L10N("全部清除");
                case EditorStringId.DataFilter_CriteriaOperator_NAnd:
                    return StringExtension.L10N("不和");
                case EditorStringId.DataFilter_CriteriaOperator_NOr:
                    return StringExtension.L10N("不或");
                case EditorStringId.DataFilter_CriteriaOperator_Or:
                    return StringExtension.L10N("或者");
                case EditorStringId.DataFilter_RemoveGroup_ToolTip:
                    return StringExtension.L10N("移除组");
                // Commands on the filter itself: clear, disable, edit and enable, each a _Content
                // id.
                case EditorStringId.DataFilter_ClearFilter_Content:
                    return StringExtension.L10N("清除滤波器");
                case EditorStringId.DataFilter_DisableFilter_Content:
                    return StringExtension.L10N("禁用过滤器");
                case EditorStringId.DataFilter_EditFilter_Content:
                    return StringExtension.L10N("编辑过滤器");
                case EditorStringId.DataFilter_EnableFilter_Content:
                    return StringExtension.L10N("启用过滤器");
                // Keyboard hint texts. The two bracketed ones carry full-width parentheses inside
                // the literal, so they are returned already bracketed.
                case EditorStringId.DataFilter_PressTheAddOrInsertKeyToAddNewItemsToTheList:
                    return StringExtension.L10N("向列表中添加新项目");
                case EditorStringId.DataFilter_PressTheAddOrInsertKeyToInsertANewItem:
                    return StringExtension.L10N("（使用插入或添加键）");
                case EditorStringId.DataFilter_PressTheDeleteOrSubtractKeyToRemoveAnItem:
                    return StringExtension.L10N("（使用删除或减去键）");
                case EditorStringId.DataFilter_Action_ToolTip:
                    return StringExtension.L10N("动作");
                case EditorStringId.DataFilter_AddNewCondition:
                    return StringExtension.L10N("向该组添加新条件");
                case EditorStringId.DataFilter_RemoveCondition:
                    return StringExtension.L10N("删除此条件");
                case EditorStringId.DataFilter_UseAdvancedEditor_ToolTip:
                    return StringExtension.L10N("与值/其他字段的值比较");
                // The HLS and HSB color-model names are DataExplorer ids, while
                // RGBColorModel_Content near the end is a top-level id. The three are unrelated
                // cases.
                case EditorStringId.DataExplorer_HLSColorModel_Content:
                    return StringExtension.L10N("HLS颜色模型");
                case EditorStringId.DataExplorer_HSBColorModel_Content:
                    return StringExtension.L10N("HSB颜色模型");
                case EditorStringId.DataFilter_DecodedImage_WrongFileFormat:
                    return StringExtension.L10N("错误的图像格式");
                // A file-dialog filter in the pipe-separated form used by WPF and Windows Forms
                // file dialogs: description|patterns pairs, with patterns split by ASCII
                // semicolons. Split on |, this literal gives four parts, so two entries: images
                // matching *.bmp;*.jpg;*.gif;*.png, and all files matching *.*. The full-width
                // parentheses and semicolons sit only in the descriptions. The pattern parts need
                // ASCII ';' and the total number of parts must stay even.
                case EditorStringId.DataImportEditor_BMPExtensionFilter_Content:
                    return StringExtension.L10N("图像文件（*.bmp；*.jpg；*.gif；*.png）|*.bmp;*.jpg;*.gif;*.png|所有文件（*.*）|*.*");

                // The same format with two entries: images matching *.jpg;*.png, then all files.
                // Adding a type means adding it both to the description and, with an ASCII
                // semicolon, to the pattern part.
                case EditorStringId.DataImportEditor_JpgExtensionFilter_Content:
                    return StringExtension.L10N("图像文件（*.jpg；*.png）|*.jpg;*.png|所有文件（*.*）|*.*");
                // A single literal listing image formats. Unlike the two filters above, it
                // contains no | separators.
                case EditorStringId.DataImportEditor_SupportedImageFormats:
                    return StringExtension.L10N("PNG（.png）.png.bmp（.bmp）.bmp.jpg（.jpg）.jpg.gif（.gif）.gif");
                case EditorStringId.DataImportEditor_CellInvalidValueConversion_Message:
                    return StringExtension.L10N("无效的值转换");
                // Find_DialogClose and Find_DialogClose_ are enum members whose names differ only
                // by a trailing underscore, and Find_DialogTitle_ ends in one as well. Each is a
                // distinct id with its own case and text.
                case EditorStringId.Find_DialogClose:
                    return StringExtension.L10N("添加新");
                case EditorStringId.Find_DialogClose_:
                    return StringExtension.L10N("关闭");
                case EditorStringId.Find_DialogTitle_:
                    return StringExtension.L10N("发现");
                // FindNextNext and FindNextPrevious give the forward and backward captions, and
                // Find_FindNext the plain search caption. They are three separate ids.
                case EditorStringId.Find_FindNextNext:
                    return StringExtension.L10N("下一个");
                case EditorStringId.Find_FindNextPrevious:
                    return StringExtension.L10N("以前的");
                case EditorStringId.Find_FindNext:
                    return StringExtension.L10N("寻找");
                case EditorStringId.FormatInputErrorContent_ErrorMessage:
                    return StringExtension.L10N("不完整");
                case EditorStringId.YesNoMessageBox_Ignore:
                    return StringExtension.L10N("不");
                // The long DateNavigator id has one {0} slot after the word 是. string.Format with
                // a day name as the argument puts that name after it.
                case EditorStringId.DevExpress_Xpf_Editors_DateNavigator_ComboModelItemList_DayOfWeek_Accessibility:
                    return StringExtension.L10N("是{0}");
                case EditorStringId.OK:
                    return StringExtension.L10N("ok");
                case EditorStringId.OpenBtn:
                    return StringExtension.L10N("打开");
                case EditorStringId.OutOfRangeMessage:
                    return StringExtension.L10N("值不在范围内");
                case EditorStringId.Page:
                    return StringExtension.L10N("页");
                case EditorStringId.PasswordIndicator_CapsLockText:
                    return StringExtension.L10N("");
                // CapsLockToolTip mixes the Latin key name Caps Lock with Chinese in one literal.
                case EditorStringId.PasswordIndicator_CapsLockToolTip:
                    return StringExtension.L10N("Caps Lock打开");
                case EditorStringId.PredefinedFilter_AllFilters:
                    return StringExtension.L10N("预设定的过滤器");
                case EditorStringId.RGBColorModel_Content:
                    return StringExtension.L10N("RGB颜色");
                case EditorStringId.Save:
                    return StringExtension.L10N("保存");
                case EditorStringId.SelectAllText:
                    return StringExtension.L10N("选择全部");
                case EditorStringId.Settings_Reset_Content:
                    return StringExtension.L10N("清楚");
                // Four ShortTimeline ids name chart kinds: position, area, bar and WinLoss.
                // WinLoss is returned in Latin, unchanged.
                case EditorStringId.ShortTimeline_PositionText:
                    return StringExtension.L10N("位置");
                case EditorStringId.ShortTimeline_AreaText:
                    return StringExtension.L10N("区域");
                case EditorStringId.ShortTimeline_BarText:
                    return StringExtension.L10N("线条");
                case EditorStringId.ShortTimeline_WinLossText:
                    return StringExtension.L10N("WinLoss");
                case EditorStringId.SimpleStatic_TodaysDate:
                    return StringExtension.L10N("今天");
                // The ellipsis in 新… and in 加载… below is the single character U+2026, not three
                // dots. It is part of the returned caption.
                case EditorStringId.StyleSelector_AddNew_Item:
                    return StringExtension.L10N("新…");
                case EditorStringId.SVGImporter_Title_Load:
                    return StringExtension.L10N("加载…");
                case EditorStringId.Yes:
                    return StringExtension.L10N("是的");
                // Every id not listed above ends here, whether another EditorStringId member or an
                // integer cast to the enum that names no member. This branch also lets the method
                // compile: without it, one path would return no value, which C# rejects.
                default:
                    // Hands the id to EditorLocalizer's own implementation, so unhandled ids get
                    // the base class's text without passing through L10N. The override changes
                    // only the cases listed.
                    return base.GetLocalizedString(id);
            }
        }
    }
}
