/*
 * Loads stored translations into L10nManager and declares the small data types used for resources.
 * Register installs a DictionaryTranslator when the current translator is missing or of another
 * kind, then adds the culture's original-to-translated pairs to it.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Localization
{
    /// <summary>
    /// 以语言资源翻译文本的资源服务：Register 把一种文化的资源交给 L10nManager 的翻译器
    /// </summary>
    public class ResourceLocalization : ResourceService
    {
        /// <summary>登记一种文化的资源（键为原文，值为译文），替换这种文化已有的同键译文</summary>
        protected void Register(string culture, ResourceDictionary resources)
        {
            // An empty culture or a null dictionary is ignored without error.
            if (string.IsNullOrEmpty(culture) || resources == null) return;
            var translator = L10nManager.Translator as DictionaryTranslator;
            // A translator of any other type is replaced by a new dictionary translator, so it is
            // no longer used afterwards.
            if (translator == null) L10nManager.Translator = translator = new DictionaryTranslator();
            translator.AddRange(culture, resources);
        }
    }

    /// <summary>
    /// 一种文化的语言资源：原文 → 译文
    /// </summary>
    [Serializable]
    public class ResourceDictionary : Dictionary<string, string>
    {
    }

    /// <summary>
    /// 名称与值（文化的名称与编码）
    /// </summary>
    [Serializable]
    public class NameValue
    {
        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Returns the name, so the culture name is what appears when the object is shown as text.
        /// </summary>
        public override string ToString() => this.Name;
    }

    /// <summary>
    /// 读取资源文件时一个元素的属性：属性名 → 值
    /// </summary>
    public class Properties : Dictionary<string, string>
    {
    }
}
