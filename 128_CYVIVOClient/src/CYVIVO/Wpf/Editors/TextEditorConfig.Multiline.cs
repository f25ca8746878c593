using System;
using System.Windows;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>文本编辑器的多行设置（TextEditor 按它们生成文本框）</summary>
    public partial class TextEditorConfig
    {
        /// <summary>是否换行显示</summary>
        public TextWrapping AllowWrapping { get; set; } = TextWrapping.NoWrap;

        /// <summary>文字的纵向对齐</summary>
        public VerticalAlignment VerticalContentAlignment { get; set; } = VerticalAlignment.Center;

        /// <summary>是否接受回车（输入多行）</summary>
        public bool AcceptsReturn { get; set; }
    }
}
