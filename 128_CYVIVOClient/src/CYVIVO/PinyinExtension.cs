/*
 * Converts Chinese text to initial letters by comparing each character's GB2312 code against the
 * code of the first character of each letter's block. Letters[i] pairs with FirstChars[i], and the
 * start codes are computed once and reused. Both public methods give the same result.
 */
using System.Text;

namespace CYVIVO
{
    /// <summary>
    /// 汉字的拼音（菜单、权限树按拼音搜索）。没有可用的拼音包，这里只按 GB2312 一级汉字的拼音顺序取声母（首字母）：
    /// 一级汉字按拼音排列，每个字母第一个字的区位码是它的起点；二级汉字与其他字符原样保留。
    /// </summary>
    public static class PinyinExtension
    {
        // 每个首字母在 GB2312 一级汉字中的第一个字（I、U、V 没有），最后一个是一级汉字之后的第一个字
        private const string Letters = "ABCDEFGHJKLMNOPQRSTWXYZ";
        private const string FirstChars = "啊芭擦搭蛾发噶哈击喀垃妈拿哦啪期然撒塌挖昔压匝";
        /// <summary>
        /// Start codes are filled in on first use.
        /// </summary>
        private static int[] _starts;

        /// <summary>拼音首字母（“用户管理” → “YHGL”）</summary>
        public static string ToPinyinInitials(this string text) => Convert(text);

        /// <summary>
        /// 拼音：没有逐字的拼音表，汉字取首字母（同 <see cref="ToPinyinInitials"/>），因此按全拼的搜索只在首字母上成立
        /// </summary>
        public static string ToPinyin(this string text) => Convert(text);

        private static string Convert(string text)
        {
            // Null becomes an empty string. An empty input is returned unchanged.
            if (string.IsNullOrEmpty(text)) return text ?? string.Empty;
            var gb = Encoding.GetEncoding("GB2312");
            if (_starts == null)
            {
                var starts = new int[FirstChars.Length];
                for (int i = 0; i < FirstChars.Length; i++) starts[i] = Code(gb, FirstChars[i]);
                _starts = starts;
            }
            var end = 0xD7FA; // 一级汉字的最后一个（座）之后
            var result = new StringBuilder(text.Length);
            foreach (var c in text)
            {
                // ASCII characters get code 0, which is below every start, so they are kept as
                // they are.
                var code = c < 0x80 ? 0 : Code(gb, c);
                var letter = c;
                // Only codes within the first-level range are changed. Other characters, including
                // second-level ones, pass through unchanged.
                if (code >= _starts[0] && code < end)
                {
                    // Scanning from the last start down finds the highest start not above the
                    // code, which is the letter block the character falls in.
                    for (int i = _starts.Length - 1; i >= 0; i--)
                        if (code >= _starts[i]) { letter = Letters[i]; break; }
                }
                result.Append(letter);
            }
            return result.ToString();
        }

        private static int Code(Encoding gb, char c)
        {
            var bytes = gb.GetBytes(new[] { c });
            // A two-byte GB2312 code is combined as high << 8 | low. A character the encoding
            // cannot map encodes to a single byte, gets 0 and is left unchanged.
            return bytes.Length == 2 ? bytes[0] << 8 | bytes[1] : 0;
        }
    }
}
