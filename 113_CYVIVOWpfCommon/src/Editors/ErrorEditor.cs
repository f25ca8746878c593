/*
 * Shows a property's text as large red read-only text that takes no space while empty. Visibility
 * is toggled from EditValueChanged whenever the bound value changes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Editors
{
    /// <summary>
    /// 错误信息：只读的红色大字，文字为空时不占位置（与 TipsEditor 同样使用 TextEditorConfig）
    /// </summary>
    public class ErrorEditor : TextEditor
    {
        public const string EditorName = "ErrorEditor";

        protected override DependencyProperty BindingProperty() => TextEdit.TextProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            var txt = new TextEdit
            {
                Name = Meta.Name,
                FontSize = 24,
                Foreground = new SolidColorBrush(Colors.Red),
                IsReadOnly = true,
                BorderThickness = new Thickness(0),
                Padding = new Thickness(0),
                Visibility = Visibility.Collapsed,
            };
            // The control starts Collapsed, and only this handler changes that, so it appears once
            // the binding delivers non-empty text and collapses again when the text is cleared.
            txt.EditValueChanged += (s, e) => txt.Visibility = txt.Text.IsNotEmpty() ? Visibility.Visible : Visibility.Collapsed;
            ResetBinding(txt);
            SetAutomationElement(txt);
            return txt;
        }
    }
}
