/*
 * Declares the text-matching service, registered as a singleton with TextMatcher as its
 * implementation. Matching is a case-insensitive substring test tried three ways in turn: against
 * the raw text, its translation and its pinyin initials.
 */
using System;
using CYVIVO.Services;

namespace CYVIVO.Text
{
    /// <summary>
    /// 文本的匹配（菜单等按输入的文字搜索）
    /// </summary>
    [Service(typeof(TextMatcher), ServiceLifeStyle.Singleton)]
    public interface ITextMatcher
    {
        /// <summary><paramref name="text"/> 是否与输入的 <paramref name="pattern"/> 匹配</summary>
        bool IsMatch(string text, string pattern);
    }

    /// <summary>
    /// 默认的匹配：文本（或它的翻译）包含输入的文字，或文本的拼音首字母包含它，不分大小写
    /// </summary>
    public class TextMatcher : ITextMatcher
    {
        public bool IsMatch(string text, string pattern)
        {
            // An empty pattern matches everything, but an empty text matches no non-empty pattern.
            if (string.IsNullOrEmpty(pattern)) return true;
            if (string.IsNullOrEmpty(text)) return false;
            // Example: text "用户管理" with pattern "yh" fails the first two tests, but its initials
            // "YHGL" contain it regardless of case, so the result is true.
            return Contains(text, pattern) || Contains(text.L10N(), pattern) || Contains(text.ToPinyinInitials(), pattern);
        }

        private static bool Contains(string text, string pattern) => text != null && text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
