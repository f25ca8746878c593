/*
 * Edits a file path. A TextBox bound to the property fills a DockPanel, and a "..." button docked
 * right opens an OpenFileDialog. The chosen path is written into the TextBox, and the binding
 * carries it on to the property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Editors
{
    /// <summary>
    /// 选择文件：文本框显示文件的路径，旁边的按钮打开文件对话框，选中的文件路径写入属性
    /// </summary>
    public class FileSelectEditor : PropertyEditor<FileSelectEditorConfig>
    {
        public const string EditorName = "FileSelectEditor";

        protected override DependencyProperty BindingProperty() => TextBox.TextProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            this.RaisePropertyChangeEvents = true;
            var panel = new DockPanel();
            var textBox = new TextBox { Name = Meta.Name, IsReadOnly = this.IsReadOnly };
            // The button is disabled when the editor is read-only or the config disables it; the
            // TextBox depends only on IsReadOnly.
            var button = new Button { Content = "...", Width = 28, IsEnabled = !this.IsReadOnly && this.Config.IsEnabled };
            button.Click += (s, e) =>
            {
                // An empty or null config filter falls back to all files. CheckFileExists limits
                // the choice to files that exist.
                var dialog = new OpenFileDialog { CheckFileExists = true, Filter = this.Config.Filter.IsNullOrEmpty() ? "*.*|*.*" : this.Config.Filter };
                if (dialog.ShowDialog() == true) textBox.Text = dialog.FileName;
            };
            // The button is added before the TextBox because DockPanel's last child fills the
            // remaining width, which gives the TextBox all space left of the button.
            DockPanel.SetDock(button, System.Windows.Controls.Dock.Right);
            panel.Children.Add(button);
            panel.Children.Add(textBox);
            this.ResetBinding(textBox);
            this.SetAutomationElement(textBox);
            return panel;
        }
    }
}
