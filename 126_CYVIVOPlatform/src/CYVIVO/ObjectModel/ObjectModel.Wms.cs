using System;

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 界面语言（本地化显示名所属的语言）。
    /// </summary>
    public enum LocaleLanguage
    {
        /// <summary>简体中文</summary>
        ChineseSimplified = 0,
    }

    /// <summary>
    /// 标明所属语言的显示名。它也是一个 <see cref="LabelAttribute"/>，
    /// 因此 LabelAttribute.GetLabel / ToLabel 读到的就是这里的文字。
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class L10nLabelAttribute : LabelAttribute
    {
        public L10nLabelAttribute(string label) : base(label) { }

        /// <summary>显示名所用的语言</summary>
        public LocaleLanguage Language { get; set; }
    }
}
