/*
 * Maps source-language text to the text for a given culture. DictionaryTranslator stores
 * translations per culture name, matched ignoring case, and on lookup tries the full culture
 * before the part ahead of its first dash. L10nManager is the static entry point. It resolves the
 * current culture from the request's resource service or else the thread's UI culture. It returns
 * the text unchanged for empty text, no translator or the source culture, and otherwise asks
 * Translator. When that lookup fails and collection is enabled, the text is recorded in
 * CollectedTexts together with the culture that asked for it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

namespace CYVIVO.Localization
{
    /// <summary>
    /// 翻译器：把源语言的文本翻译成指定语言文化的文本
    /// </summary>
    public interface ITranslator
    {
        /// <summary>
        /// 尝试把文本翻译为指定语言文化，没有译文时返回 false
        /// </summary>
        bool TryTranslate(string text, string culture, out string translation);
    }

    /// <summary>
    /// 以字典保存译文的翻译器：按语言文化、原文查找
    /// </summary>
    public class DictionaryTranslator : ITranslator
    {
        /// <summary>
        /// The outer key is the culture name compared ignoring case, so en-us and en-US share one
        /// inner dictionary; inner keys are source texts compared exactly.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> _cultures =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 添加一条译文
        /// </summary>
        public DictionaryTranslator Add(string culture, string text, string translation)
        {
            if (culture == null) throw new ArgumentNullException(nameof(culture));
            if (text == null) throw new ArgumentNullException(nameof(text));
            // GetOrAdd creates the culture's dictionary on first use, and the indexer overwrites
            // an existing entry, so a later Add of the same text wins. A null translation can be
            // stored, but TryTranslate treats it as missing.
            _cultures.GetOrAdd(culture, _ => new ConcurrentDictionary<string, string>())[text] = translation;
            return this;
        }

        /// <summary>
        /// 添加一种语言文化的多条译文
        /// </summary>
        public DictionaryTranslator AddRange(string culture, IEnumerable<KeyValuePair<string, string>> translations)
        {
            // Each pair goes through Add, so a null key throws partway and leaves the earlier
            // pairs in place.
            foreach (var pair in translations) this.Add(culture, pair.Key, pair.Value);
            return this;
        }

        public bool TryTranslate(string text, string culture, out string translation)
        {
            translation = null;
            // Null text or culture never matches.
            if (text == null || culture == null) return false;
            // 先找完整的文化（en-US），再找中性文化（en）
            if (_cultures.TryGetValue(culture, out var texts) && texts.TryGetValue(text, out translation) && translation != null)
                return true;
            // For en-US the dash is at index 2, so the fallback looks up en; a culture without a
            // dash, or starting with one, gets no fallback.
            var dash = culture.IndexOf('-');
            if (dash > 0 && _cultures.TryGetValue(culture.Substring(0, dash), out texts) && texts.TryGetValue(text, out translation) && translation != null)
                return true;
            // Makes the out value null on every false return.
            translation = null;
            return false;
        }
    }

    /// <summary>
    /// 多语言：代码中的文本（源语言，中文）在当前语言文化下的文本
    /// </summary>
    public static class L10nManager
    {
        /// <summary>
        /// 代码中文本所用的语言文化
        /// </summary>
        public static string SourceCulture { get; set; } = "zh-CN";

        /// <summary>
        /// 应用的翻译器；为空时文本保持原样
        /// </summary>
        public static ITranslator Translator { get; set; }

        /// <summary>
        /// 当前语言文化：当前请求设置的文化，否则为线程的文化
        /// </summary>
        public static string CurrentCulture
        {
            get
            {
                // The request's culture takes precedence. An empty one falls back to
                // CurrentUICulture's name, which is empty for the invariant culture, and Translate
                // then returns the text as is.
                var culture = AppRuntime.ResourceService.Culture;
                return string.IsNullOrEmpty(culture) ? CultureInfo.CurrentUICulture.Name : culture;
            }
        }

        /// <summary>
        /// 把文本翻译为当前语言文化；当前文化是源语言、没有翻译器或没有译文时返回原文
        /// </summary>
        public static string Translate(string text) => Translate(text, CurrentCulture);

        /// <summary>
        /// 把文本翻译为指定语言文化；没有译文时返回原文
        /// </summary>
        public static string Translate(string text, string culture)
        {
            // Null or empty text is returned before any translator or culture is consulted.
            if (string.IsNullOrEmpty(text)) return text;
            // Read once into a local so the null check and the call use the same translator even
            // if Translator is reassigned meanwhile.
            var translator = Translator;
            if (translator == null || string.IsNullOrEmpty(culture) || IsSourceCulture(culture)) return text;
            if (translator.TryTranslate(text, culture, out var translation)) return translation;
            // TryAdd keeps the first culture recorded for a text; later misses of the same text in
            // other cultures are not added.
            if (AppRuntime.EnabledLocalizationCollect) CollectedTexts.TryAdd(text, culture);
            return text;
        }

        /// <summary>
        /// 收集（<see cref="AppRuntime.EnabledLocalizationCollect"/>）到的还没有译文的文本及其文化，供加入语言资源
        /// </summary>
        public static ConcurrentDictionary<string, string> CollectedTexts { get; } = new ConcurrentDictionary<string, string>();

        private static bool IsSourceCulture(string culture)
        {
            var source = SourceCulture ?? string.Empty;
            // Only an exact name match ignoring case counts: with source zh-CN, zh-cn is treated
            // as the source, but zh or zh-TW still go to the translator.
            if (string.Equals(culture, source, StringComparison.OrdinalIgnoreCase)) return true;
            // 中性的源语言（zh）覆盖它的所有地区文化以外的情况不做推断，只比较完整名称
            return false;
        }
    }
}
