/*
 * Supplies Chinese text for the DevExpress Office string table by overriding the single lookup
 * that OfficeLocalizer exposes. Each request is one switch on the numeric OfficeStringId. A listed
 * id returns a Chinese literal passed through StringExtension.L10N. Any other id is passed to the
 * base class, so text without a case here keeps the library's own wording. The class holds no
 * fields or state, so it can be asked for any id, any number of times, in any order. The file
 * never creates or registers an instance itself.
 */
using DevExpress.Office.Localization;
namespace CYVIVO.Dev.Localization.Localizations
{
	/// <summary>
	/// Derives from OfficeLocalizer so that calls the Office library makes through the virtual
	/// GetLocalizedString reach the override below rather than the base table.
	/// </summary>
	public class OfficeCoreLocalizer : DevExpress.Office.Localization.OfficeLocalizer
	{
		/// <summary>
		/// Every case label is an integer cast to OfficeStringId rather than a named member. A case
		/// is therefore tied only to the numeric value. If the referenced enum numbers its members
		/// differently, the text silently attaches to another id, and the compiler reports nothing.
		/// </summary>
		public override string GetLocalizedString(DevExpress.Office.Localization.OfficeStringId id)
		{
			// The order of the cases has no effect on the result. C# rejects two case labels with
			// the same constant, so each id maps to at most one string. Different ids may still
			// return identical text.
			switch(id)
			{
				// Each case returns straight away, so no break is needed. The Chinese literal is
				// the argument L10N receives, and whatever L10N returns is handed back to the
				// library unchanged by this method.
				case (DevExpress.Office.Localization.OfficeStringId)146 : return  System.StringExtension.L10N("编辑超链接");
				case (DevExpress.Office.Localization.OfficeStringId)148 : return  System.StringExtension.L10N("插入超链接");
				// Ids 29 to 33 carry measurement-unit names. The short symbols for units are set
				// separately, further down, by ids 23 to 28.
				case (DevExpress.Office.Localization.OfficeStringId)31 : return  System.StringExtension.L10N("厘米");
				case (DevExpress.Office.Localization.OfficeStringId)30 : return  System.StringExtension.L10N("英寸");
				case (DevExpress.Office.Localization.OfficeStringId)32 : return  System.StringExtension.L10N("厘米");
				case (DevExpress.Office.Localization.OfficeStringId)29 : return  System.StringExtension.L10N("百分比");
				case (DevExpress.Office.Localization.OfficeStringId)33 : return  System.StringExtension.L10N("点");
				// Ids 14 to 22 carry the names of file types: all files, all supported files, and
				// a series of image formats. These are display names only; no file-extension
				// patterns are part of these strings.
				case (DevExpress.Office.Localization.OfficeStringId)14 : return  System.StringExtension.L10N("所有文件");
				case (DevExpress.Office.Localization.OfficeStringId)15 : return  System.StringExtension.L10N("所有支持的文件");
				case (DevExpress.Office.Localization.OfficeStringId)16 : return  System.StringExtension.L10N("Windows位图");
				case (DevExpress.Office.Localization.OfficeStringId)21 : return  System.StringExtension.L10N("微软增强型图元文件");
				case (DevExpress.Office.Localization.OfficeStringId)19 : return  System.StringExtension.L10N("图形交换格式");
				case (DevExpress.Office.Localization.OfficeStringId)17 : return  System.StringExtension.L10N("JPEG文件交换格式");
				case (DevExpress.Office.Localization.OfficeStringId)18 : return  System.StringExtension.L10N("便携式网络图形");
				case (DevExpress.Office.Localization.OfficeStringId)20 : return  System.StringExtension.L10N("标签图像文件格式");
				case (DevExpress.Office.Localization.OfficeStringId)22 : return  System.StringExtension.L10N("Windows图元文件");
				case (DevExpress.Office.Localization.OfficeStringId)66 : return  System.StringExtension.L10N("中心");
				case (DevExpress.Office.Localization.OfficeStringId)67 : return  System.StringExtension.L10N("文本的中心。");
				case (DevExpress.Office.Localization.OfficeStringId)70 : return  System.StringExtension.L10N("两端对齐");
				// The literal contains a full-width comma and an ordinary space inside the
				// sentence. Both are returned exactly as written, so editing this text must keep
				// whatever spacing is wanted on screen.
				case (DevExpress.Office.Localization.OfficeStringId)71 : return  System.StringExtension.L10N("为了使实现文本的左右对齐，必要时可以在文字间添加 空格。这样一来，有助于沿着页面的左右两侧创建一个整齐的外观。");
				// From here, most ids come in pairs of a short command label and a longer
				// description, such as 64 with 65 and 90 with 91. Changing one half of a pair does
				// not change the other.
				case (DevExpress.Office.Localization.OfficeStringId)64 : return  System.StringExtension.L10N("文本左对齐");
				case (DevExpress.Office.Localization.OfficeStringId)65 : return  System.StringExtension.L10N("文本左边对齐。");
				case (DevExpress.Office.Localization.OfficeStringId)68 : return  System.StringExtension.L10N("文本右对齐");
				case (DevExpress.Office.Localization.OfficeStringId)69 : return  System.StringExtension.L10N("文本向右对齐。");
				case (DevExpress.Office.Localization.OfficeStringId)90 : return  System.StringExtension.L10N("字体颜色");
				case (DevExpress.Office.Localization.OfficeStringId)91 : return  System.StringExtension.L10N("改变文本颜色。");
				case (DevExpress.Office.Localization.OfficeStringId)72 : return  System.StringExtension.L10N("字体");
				case (DevExpress.Office.Localization.OfficeStringId)73 : return  System.StringExtension.L10N("改变字体。");
				case (DevExpress.Office.Localization.OfficeStringId)74 : return  System.StringExtension.L10N("字体大小");
				case (DevExpress.Office.Localization.OfficeStringId)75 : return  System.StringExtension.L10N("改变字体大小。");
				case (DevExpress.Office.Localization.OfficeStringId)46 : return  System.StringExtension.L10N("清除撤销");
				case (DevExpress.Office.Localization.OfficeStringId)47 : return  System.StringExtension.L10N("清除撤销缓冲区");
				case (DevExpress.Office.Localization.OfficeStringId)58 : return  System.StringExtension.L10N("复制");
				case (DevExpress.Office.Localization.OfficeStringId)59 : return  System.StringExtension.L10N("复制选中内容并把它放在剪贴板上。");
				case (DevExpress.Office.Localization.OfficeStringId)56 : return  System.StringExtension.L10N("剪切");
				case (DevExpress.Office.Localization.OfficeStringId)57 : return  System.StringExtension.L10N("从文档中剪切选中的内容并把它放在在剪贴板上。");
				case (DevExpress.Office.Localization.OfficeStringId)88 : return  System.StringExtension.L10N("缩小字体");
				case (DevExpress.Office.Localization.OfficeStringId)89 : return  System.StringExtension.L10N("减小字体大小。");
				case (DevExpress.Office.Localization.OfficeStringId)104 : return  System.StringExtension.L10N("删除注释");
				case (DevExpress.Office.Localization.OfficeStringId)105 : return  System.StringExtension.L10N("删除选中内容。");
				// Ids 110 and 111 return the same text. Each is still its own case, so editing one
				// leaves the other as it is.
				case (DevExpress.Office.Localization.OfficeStringId)110 : return  System.StringExtension.L10N("编辑超链接...");
				case (DevExpress.Office.Localization.OfficeStringId)111 : return  System.StringExtension.L10N("编辑超链接...");
				case (DevExpress.Office.Localization.OfficeStringId)136 : return  System.StringExtension.L10N("将提前");
				case (DevExpress.Office.Localization.OfficeStringId)134 : return  System.StringExtension.L10N("将提前");
				case (DevExpress.Office.Localization.OfficeStringId)135 : return  System.StringExtension.L10N("使所选的对象向前一个级别，或使其在所有其他对象之前。");
				case (DevExpress.Office.Localization.OfficeStringId)137 : return  System.StringExtension.L10N("使所选的对象，向前迈进，使它隐藏的是在它前面的对象越少");
				case (DevExpress.Office.Localization.OfficeStringId)138 : return  System.StringExtension.L10N("带到前面");
				case (DevExpress.Office.Localization.OfficeStringId)139 : return  System.StringExtension.L10N("带来其他的所有对象之前选定的对象，因此它的任何部分隐藏在其他对象.");
				case (DevExpress.Office.Localization.OfficeStringId)142 : return  System.StringExtension.L10N("下移一层");
				case (DevExpress.Office.Localization.OfficeStringId)140 : return  System.StringExtension.L10N("下移一层");
				case (DevExpress.Office.Localization.OfficeStringId)141 : return  System.StringExtension.L10N("发送选定的对象返回一个级别，或将其发送所有其它对象的后面。");
				case (DevExpress.Office.Localization.OfficeStringId)143 : return  System.StringExtension.L10N("发送所选的对象向后的所以，它隐藏的是在它前面的对象");
				case (DevExpress.Office.Localization.OfficeStringId)145 : return  System.StringExtension.L10N("发送所选的对象的所有其他对象背后。");
				case (DevExpress.Office.Localization.OfficeStringId)98 : return  System.StringExtension.L10N("超链接");
				case (DevExpress.Office.Localization.OfficeStringId)99 : return  System.StringExtension.L10N("创建一个链接到一个网页,一个图片,一个电子邮件地址,或程序。");
				case (DevExpress.Office.Localization.OfficeStringId)86 : return  System.StringExtension.L10N("增大字体");
				case (DevExpress.Office.Localization.OfficeStringId)87 : return  System.StringExtension.L10N("增加字体大小。");
				case (DevExpress.Office.Localization.OfficeStringId)100 : return  System.StringExtension.L10N("新增注释");
				case (DevExpress.Office.Localization.OfficeStringId)101 : return  System.StringExtension.L10N("给选中部分添加一个评论。");
				case (DevExpress.Office.Localization.OfficeStringId)106 : return  System.StringExtension.L10N("图片");
				case (DevExpress.Office.Localization.OfficeStringId)107 : return  System.StringExtension.L10N("从一个文件中插入一个图片。");
				case (DevExpress.Office.Localization.OfficeStringId)112 : return  System.StringExtension.L10N("超链接...");
				case (DevExpress.Office.Localization.OfficeStringId)113 : return  System.StringExtension.L10N("新增一个新的超链接。");
				case (DevExpress.Office.Localization.OfficeStringId)108 : return  System.StringExtension.L10N("符号");
				case (DevExpress.Office.Localization.OfficeStringId)36 : return  System.StringExtension.L10N("打开");
				case (DevExpress.Office.Localization.OfficeStringId)37 : return  System.StringExtension.L10N("打开一个文档");
				case (DevExpress.Office.Localization.OfficeStringId)34 : return  System.StringExtension.L10N("新建");
				case (DevExpress.Office.Localization.OfficeStringId)35 : return  System.StringExtension.L10N("创建一个新的文档。");
				case (DevExpress.Office.Localization.OfficeStringId)118 : return  System.StringExtension.L10N("打开超链接");
				case (DevExpress.Office.Localization.OfficeStringId)119 : return  System.StringExtension.L10N("打开超链接");
				case (DevExpress.Office.Localization.OfficeStringId)132 : return  System.StringExtension.L10N("适度的");
				// Ids 126, 128 and 130 are composite format strings. The caller's arguments are
				// numbered 0 to 3, and the text lays them out in the order top, bottom, left,
				// right by referring to indexes 1, 3, 0 and 2. The ",10" part right-aligns each
				// value in ten characters. For example, a value "2.54" at index 1 becomes six
				// spaces followed by 2.54. The format needs at least four arguments; fewer would
				// make string.Format throw.
				case (DevExpress.Office.Localization.OfficeStringId)128 : return  System.StringExtension.L10N("变窄顶部: {1,10} 底部: {3,10}左边: {0,10} 右边: {2,10}");
				case (DevExpress.Office.Localization.OfficeStringId)126 : return  System.StringExtension.L10N("标准的顶部: {1,10} 底部: {3,10}左边: {0,10} 右边: {2,10}");
				case (DevExpress.Office.Localization.OfficeStringId)130 : return  System.StringExtension.L10N("宽度顶部: {1,10} 底部: {3,10}左边: {0,10} 右边: {2,10}");
				case (DevExpress.Office.Localization.OfficeStringId)120 : return  System.StringExtension.L10N("方向");
				case (DevExpress.Office.Localization.OfficeStringId)121 : return  System.StringExtension.L10N("切换页面之间的肖像和风景布局。");
				case (DevExpress.Office.Localization.OfficeStringId)122 : return  System.StringExtension.L10N("视图");
				case (DevExpress.Office.Localization.OfficeStringId)124 : return  System.StringExtension.L10N("纵向");
				case (DevExpress.Office.Localization.OfficeStringId)60 : return  System.StringExtension.L10N("粘贴");
				case (DevExpress.Office.Localization.OfficeStringId)61 : return  System.StringExtension.L10N("粘贴剪贴板的内容。");
				// The leading ampersand is part of the returned text. This method does not treat
				// it specially; how it is shown depends on the control that displays the string.
				// The same applies to id 50.
				case (DevExpress.Office.Localization.OfficeStringId)48 : return  System.StringExtension.L10N("&打印");
				case (DevExpress.Office.Localization.OfficeStringId)49 : return  System.StringExtension.L10N("选择一个打印机、份数和其他印前打印选项。");
				case (DevExpress.Office.Localization.OfficeStringId)52 : return  System.StringExtension.L10N("打印预览");
				case (DevExpress.Office.Localization.OfficeStringId)53 : return  System.StringExtension.L10N("打印前预览页面。");
				case (DevExpress.Office.Localization.OfficeStringId)50 : return  System.StringExtension.L10N("&快速打印");
				case (DevExpress.Office.Localization.OfficeStringId)51 : return  System.StringExtension.L10N("直接发送文件到默认的打印机不需要做任何的改变。");
				case (DevExpress.Office.Localization.OfficeStringId)44 : return  System.StringExtension.L10N("恢复上一次操作");
				case (DevExpress.Office.Localization.OfficeStringId)45 : return  System.StringExtension.L10N("恢复上一次操作");
				case (DevExpress.Office.Localization.OfficeStringId)114 : return  System.StringExtension.L10N("删除超链接");
				case (DevExpress.Office.Localization.OfficeStringId)115 : return  System.StringExtension.L10N("删除超链接");
				case (DevExpress.Office.Localization.OfficeStringId)116 : return  System.StringExtension.L10N("删除超链接");
				case (DevExpress.Office.Localization.OfficeStringId)117 : return  System.StringExtension.L10N("删除超链接");
				case (DevExpress.Office.Localization.OfficeStringId)38 : return  System.StringExtension.L10N("保存");
				case (DevExpress.Office.Localization.OfficeStringId)40 : return  System.StringExtension.L10N("另存为");
				case (DevExpress.Office.Localization.OfficeStringId)41 : return  System.StringExtension.L10N("打开另存为对话框，选择一个文件格式，保存文件到一个新的位置。");
				case (DevExpress.Office.Localization.OfficeStringId)39 : return  System.StringExtension.L10N("保存文档。");
				case (DevExpress.Office.Localization.OfficeStringId)62 : return  System.StringExtension.L10N("选择性粘贴");
				case (DevExpress.Office.Localization.OfficeStringId)63 : return  System.StringExtension.L10N("选择性粘贴");
				case (DevExpress.Office.Localization.OfficeStringId)76 : return  System.StringExtension.L10N("加粗");
				case (DevExpress.Office.Localization.OfficeStringId)77 : return  System.StringExtension.L10N("使选中的文本加粗。");
				case (DevExpress.Office.Localization.OfficeStringId)82 : return  System.StringExtension.L10N("双下划线");
				case (DevExpress.Office.Localization.OfficeStringId)83 : return  System.StringExtension.L10N("双下划线");
				case (DevExpress.Office.Localization.OfficeStringId)78 : return  System.StringExtension.L10N("斜体字");
				case (DevExpress.Office.Localization.OfficeStringId)79 : return  System.StringExtension.L10N("用斜体字排字选定的文本。");
				case (DevExpress.Office.Localization.OfficeStringId)84 : return  System.StringExtension.L10N("删除线");
				case (DevExpress.Office.Localization.OfficeStringId)85 : return  System.StringExtension.L10N("通过所选择的文本的中间画一条线。");
				case (DevExpress.Office.Localization.OfficeStringId)80 : return  System.StringExtension.L10N("下划线");
				case (DevExpress.Office.Localization.OfficeStringId)81 : return  System.StringExtension.L10N("强调选择的文本。");
				case (DevExpress.Office.Localization.OfficeStringId)42 : return  System.StringExtension.L10N("撤销");
				case (DevExpress.Office.Localization.OfficeStringId)43 : return  System.StringExtension.L10N("撤销");
				// The percent sign has no meaning in composite formatting, so "100%" comes out
				// exactly as written even if the string is passed to string.Format.
				case (DevExpress.Office.Localization.OfficeStringId)96 : return  System.StringExtension.L10N("100%");
				case (DevExpress.Office.Localization.OfficeStringId)97 : return  System.StringExtension.L10N("缩放文档到100%的正常大小。");
				case (DevExpress.Office.Localization.OfficeStringId)92 : return  System.StringExtension.L10N("放大");
				case (DevExpress.Office.Localization.OfficeStringId)93 : return  System.StringExtension.L10N("放大");
				case (DevExpress.Office.Localization.OfficeStringId)94 : return  System.StringExtension.L10N("缩小");
				case (DevExpress.Office.Localization.OfficeStringId)95 : return  System.StringExtension.L10N("缩小");
				// Ids 1 to 6 are error texts about BeginInit, BeginUpdate, EndUpdate and
				// CancelUpdate being called out of order. The method names stay in Latin script
				// inside the Chinese sentences.
				case (DevExpress.Office.Localization.OfficeStringId)1 : return  System.StringExtension.L10N("发生了一个内部错误");
				case (DevExpress.Office.Localization.OfficeStringId)4 : return  System.StringExtension.L10N("错误:BeginInit调用在BeginUpdate内部");
				case (DevExpress.Office.Localization.OfficeStringId)2 : return  System.StringExtension.L10N("错误:调用BeginUpdate在BeginInit内部");
				case (DevExpress.Office.Localization.OfficeStringId)6 : return  System.StringExtension.L10N("错误：源和目标文件模型是不同的");
				case (DevExpress.Office.Localization.OfficeStringId)5 : return  System.StringExtension.L10N("错误:调用EndUpdate或CancelUpate时没有调用BeginUpdate或者在BeginInit内部。");
				case (DevExpress.Office.Localization.OfficeStringId)3 : return  System.StringExtension.L10N("错误:调用EndUpdate或CancelUpate时没有BeginUpdate或者在BeginInit内部。");
				// The text inside the braces is part of the string that is handed to the
				// formatter, so any change to these placeholders needs to be checked against
				// string.Format before it ships.
				case (DevExpress.Office.Localization.OfficeStringId)9 : return  System.StringExtension.L10N("这个数字必须在{0}和{1}之间。");
				case (DevExpress.Office.Localization.OfficeStringId)10 : return  System.StringExtension.L10N("这不是一个有效的号码。");
				// The string mixes an ASCII apostrophe with Chinese curly quotes around the two
				// placeholders. Formatting it with "abc" and "Width" as arguments yields ' abc '
				// 不是作为“Width”的一个有效的值, with the spaces inside the apostrophes kept.
				case (DevExpress.Office.Localization.OfficeStringId)0 : return  System.StringExtension.L10N("' {0} '不是作为“{1}”的一个有效的值");
				case (DevExpress.Office.Localization.OfficeStringId)7 : return  System.StringExtension.L10N("加载...");
				case (DevExpress.Office.Localization.OfficeStringId)8 : return  System.StringExtension.L10N("你试图打开的文件与指定的文件扩展名格式不同。");
				// Ids 23 to 28 return short unit symbols. Unlike the byte-size suffixes in the PDF
				// localizer, these still go through L10N.
				case (DevExpress.Office.Localization.OfficeStringId)24 : return  System.StringExtension.L10N("CM");
				// The escaped literal is a single double-quote character, a string of length one,
				// which is used as a unit symbol.
				case (DevExpress.Office.Localization.OfficeStringId)23 : return  System.StringExtension.L10N("\"");
				case (DevExpress.Office.Localization.OfficeStringId)25 : return  System.StringExtension.L10N("MM");
				case (DevExpress.Office.Localization.OfficeStringId)28 : return  System.StringExtension.L10N("%");
				case (DevExpress.Office.Localization.OfficeStringId)26 : return  System.StringExtension.L10N("PC");
				case (DevExpress.Office.Localization.OfficeStringId)27 : return  System.StringExtension.L10N("pt");
				case (DevExpress.Office.Localization.OfficeStringId)102 : return  System.StringExtension.L10N("编辑注释");
				case (DevExpress.Office.Localization.OfficeStringId)103 : return  System.StringExtension.L10N("添加文档的这一部分的一个注记。");
				case (DevExpress.Office.Localization.OfficeStringId)54 : return  System.StringExtension.L10N("用密码进行加密");
				case (DevExpress.Office.Localization.OfficeStringId)55 : return  System.StringExtension.L10N("需要密码才能打开此工作簿。");
				case (DevExpress.Office.Localization.OfficeStringId)144 : return  System.StringExtension.L10N("将发送到后面");
				case (DevExpress.Office.Localization.OfficeStringId)109 : return  System.StringExtension.L10N("插入的符号，是不是在你的键盘，如版权符号、 商标符号、 段落标记和 Unicode 字符。");
				// Like id 9, this text uses placeholders {0} and {1}, so it needs two arguments
				// when formatted. Here the placeholders are surrounded by spaces, unlike in id 9.
				case (DevExpress.Office.Localization.OfficeStringId)11 : return  System.StringExtension.L10N("值必须介于 {0} 和 {1} 之间。");
				case (DevExpress.Office.Localization.OfficeStringId)13 : return  System.StringExtension.L10N("不能在邮件合并过程中删除数据源。");
				// Any id without a case above falls through to the base OfficeLocalizer. Leaving
				// out a case therefore shows the library's built-in text for that id; it does not
				// produce an empty string or an error.
				default: return base.GetLocalizedString(id);
			}
		}

		/// <summary>
		/// The empty body only calls the parameterless base constructor implicitly. There are no
		/// fields to set up, because every string is chosen inside the switch at call time.
		/// </summary>
		public OfficeCoreLocalizer() {
		}
	}
}
