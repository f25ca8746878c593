/*
 * Supplies Chinese text for the DevExpress PDF core string table, in the same way as the Office
 * localizer. It switches on the numeric PdfCoreStringId and returns a literal passed through
 * StringExtension.L10N. Any id without a case goes to the base class. The seven byte-size suffixes
 * are the exception: they are returned as plain literals without going through L10N. The class
 * holds no state, so calls can come in any order.
 */
using DevExpress.Pdf.Localization;
namespace CYVIVO.Dev.Localization.Localizations
{
	/// <summary>
	/// The class has the same name as its base class, so the base must be written fully qualified.
	/// Inside this namespace, the bare name PdfCoreLocalizer would resolve to the class being
	/// declared.
	/// </summary>
	public class PdfCoreLocalizer : DevExpress.Pdf.Localization.PdfCoreLocalizer
	{
		/// <summary>
		/// As in the Office localizer, each case is an integer cast to PdfCoreStringId. The mapping
		/// therefore depends on the enum's numeric values, not on its member names, and the order
		/// of the cases does not matter.
		/// </summary>
		public override string GetLocalizedString(DevExpress.Pdf.Localization.PdfCoreStringId id)
		{
			switch(id)
			{
				case (DevExpress.Pdf.Localization.PdfCoreStringId)0 : return  System.StringExtension.L10N("文档");
				// Arguments: 0 is a number printed with exactly two decimals, 1 is placed before
				// it, and 2 follows in parentheses with the word for bytes. For example, 1.5, "MB"
				// and 1572864 format to MB 1.50 (1572864 字节). The number 1.5 is rounded or padded
				// to 1.50 by the "0.00" pattern.
				case (DevExpress.Pdf.Localization.PdfCoreStringId)8 : return  System.StringExtension.L10N("{1} {0:0.00} ({2} 字节)");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)9 : return  System.StringExtension.L10N("{0} 字节");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)48 : return  System.StringExtension.L10N("表单属性的名字不能为Null。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)52 : return  System.StringExtension.L10N("表单中包含重复的名称。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)27 : return  System.StringExtension.L10N("虚线的长度应大于或等于0");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)30 : return  System.StringExtension.L10N("虚线和间隙长度的总和应该是大于0");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)29 : return  System.StringExtension.L10N("虚线图案阵列必须不能为空");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)31 : return  System.StringExtension.L10N("平整度容差应大于或等于0，且小于或等于100");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)28 : return  System.StringExtension.L10N("间隙长度应大于或等于0");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)36 : return  System.StringExtension.L10N("字形的位置应该是小于或等于文本长度");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)25 : return  System.StringExtension.L10N("线的宽度应大于或等于0");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)38 : return  System.StringExtension.L10N("列表中应该包含至少一个值.");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)37 : return  System.StringExtension.L10N("标记的内容标签不能为空");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)26 : return  System.StringExtension.L10N("斜接限制应大于0");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)39 : return  System.StringExtension.L10N("页面数应大于 0.");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)14 : return  System.StringExtension.L10N("输入数据不被确认为有效的PDF");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)16 : return  System.StringExtension.L10N("文档打开口令为空或不正确。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)35 : return  System.StringExtension.L10N("文本值不能为空");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)34 : return  System.StringExtension.L10N("文字水平缩放值应大于0");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)55 : return  System.StringExtension.L10N("正在加载任何文档的情况下，此操作不可用。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)33 : return  System.StringExtension.L10N("颜色应该具有的至少一种成分");
				// Ids 1 to 7 return the suffixes KB through ZB directly as string literals,
				// bypassing L10N. Whatever L10N does to other strings, these reach the library
				// exactly as written. Their case order differs from their numeric order.
				case (DevExpress.Pdf.Localization.PdfCoreStringId)6 : return  "EB";
				case (DevExpress.Pdf.Localization.PdfCoreStringId)3 : return  "GB";
				case (DevExpress.Pdf.Localization.PdfCoreStringId)1 : return  "KB";
				case (DevExpress.Pdf.Localization.PdfCoreStringId)2 : return  "MB";
				case (DevExpress.Pdf.Localization.PdfCoreStringId)5 : return  "PB";
				case (DevExpress.Pdf.Localization.PdfCoreStringId)4 : return  "TB";
				case (DevExpress.Pdf.Localization.PdfCoreStringId)7 : return  "ZB";
				// Ids 10 to 13 are one-argument label formats. Each needs one argument at index 0;
				// calling string.Format with none would throw a FormatException.
				case (DevExpress.Pdf.Localization.PdfCoreStringId)13 : return  System.StringExtension.L10N("描述: {0}");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)10 : return  System.StringExtension.L10N("名称: {0}");
				// The G format specifier applies to the argument's own type. For a DateTime, G
				// gives the culture's short date followed by its long time.
				case (DevExpress.Pdf.Localization.PdfCoreStringId)12 : return  System.StringExtension.L10N("修改: {0:G}");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)11 : return  System.StringExtension.L10N("大小: {0}");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)50 : return  System.StringExtension.L10N("不能设置选定的索引，因为有没有可能值。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)54 : return  System.StringExtension.L10N("在文档中找不到具有指定名称的字段。");
				// The placeholder follows "PdfCompatibility." directly, so the inserted value
				// completes a qualified name with no space before it.
				case (DevExpress.Pdf.Localization.PdfCoreStringId)57 : return  System.StringExtension.L10N("操作不支持 PdfCompatibility.{0} 兼容性模式。请在 PdfCompatibility.Pdf 兼容性模式下创建的文档。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)47 : return  System.StringExtension.L10N("出口值不能为 null 或空字符串。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)49 : return  System.StringExtension.L10N("的窗体字段名称不能包含句点字符。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)58 : return  System.StringExtension.L10N("书签列表不能为空");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)43 : return  System.StringExtension.L10N("按钮的表单域的属性值应该是外观名称或选项列表中的值。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)44 : return  System.StringExtension.L10N("选择表单域的属性值应该是一个字符串值或一组值从选项列表。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)40 : return  System.StringExtension.L10N("书签目标无法链接到不同的文档中的页。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)65 : return  System.StringExtension.L10N("(以每英寸点数) 分辨率应大于 0。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)15 : return  System.StringExtension.L10N("从指定的文件读取表单数据时出现错误。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)41 : return  System.StringExtension.L10N("的页码应大于 0，并小于或等于的下一个可用的页面序号 (文档页计数)。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)42 : return  System.StringExtension.L10N("的最大的边缘长度应大于 0.");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)23 : return  System.StringExtension.L10N("页艺术框应小于或等于介质框。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)21 : return  System.StringExtension.L10N("出血框的页面应小于或等于介质框。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)20 : return  System.StringExtension.L10N("裁剪框的页面应该小于或等于媒体框。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)19 : return  System.StringExtension.L10N("页面旋转角度可以具有下列值之一： 0、 90、 180 或 270 度。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)22 : return  System.StringExtension.L10N("页裁切框应小于或等于介质框。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)56 : return  System.StringExtension.L10N("可打印文档的指定的文件名称不正确。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)18 : return  System.StringExtension.L10N("矩形的上边缘坐标应大于或等于底部。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)17 : return  System.StringExtension.L10N("矩形的右边缘坐标应大于或等于左一个。");
				// One argument fills in the upper end of the index range; the lower end 0 is fixed
				// in the text.
				case (DevExpress.Pdf.Localization.PdfCoreStringId)46 : return  System.StringExtension.L10N("索引应该是在范围从 0 到 {0}。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)45 : return  System.StringExtension.L10N("文本表单域的属性值应该是一个字符串值。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)53 : return  System.StringExtension.L10N("缩放值应大于或等于 0.");
				// This case returns an English sentence. It still goes through L10N like the other
				// cases.
				case (DevExpress.Pdf.Localization.PdfCoreStringId)66 : return  System.StringExtension.L10N("At least one page number should be specified.");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)51 : return  System.StringExtension.L10N("的页码应大于或等于 1。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)67 : return  System.StringExtension.L10N("不能在部分信任环境中执行此操作。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)63 : return  System.StringExtension.L10N("所有字体应该都嵌入到 PDF/A 文档。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)68 : return  System.StringExtension.L10N("流已经用于文档。请使用另一个流。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)62 : return  System.StringExtension.L10N("不支持自定义画笔。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)73 : return  System.StringExtension.L10N("在一个 PDF/A 文档不支持加密。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)64 : return  System.StringExtension.L10N("文件附件不支持 PDF/A-1b 和 PDF/A-2b 文件。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)60 : return  System.StringExtension.L10N("不支持此操作，因为 PdfGraphics 对象不属于当前文档。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)61 : return  System.StringExtension.L10N("不支持源的图像坐标系统的显示和世界的单元。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)72 : return  System.StringExtension.L10N("流应该支持读取、 写入和查找操作。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)70 : return  System.StringExtension.L10N("流应该支持读取和寻道操作加载。");
				case (DevExpress.Pdf.Localization.PdfCoreStringId)71 : return  System.StringExtension.L10N("流应该支持写入和寻求节约行动。");
				// Ids with no case above, including any gaps in the numbering, return the base
				// PdfCoreLocalizer text unchanged.
				default: return base.GetLocalizedString(id);
			}
		}

		/// <summary>
		/// The empty body implicitly calls the base constructor. No state is created, since the
		/// text is chosen per call.
		/// </summary>
		public PdfCoreLocalizer() {
		}
	}
}
