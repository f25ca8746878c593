/*
 * Edits an icon name in a text box and shows, beside it, the icon that IconManager resolves for
 * that name. Both UseIconEditor overloads register IconEditor under its name in the shared editor
 * registry and then select it for the property, and the second overload can also pass a config.
 * The registry is static, so registering through a throwaway factory instance is enough.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Windows;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 图标名称：输入图标的名称，旁边显示这个名称的图标（IconManager 按名称找到的图标）
    /// </summary>
    public class IconEditor : PropertyEditor<IconEditorConfig>
    {
        /// <summary>
        /// This is the key in PropertyEditorFactory's registry. The registry compares names
        /// case-insensitively.
        /// </summary>
        public const string EditorName = "Platform_Icon";

        /// <summary>
        /// The binding targets the inner TextBox, not the DockPanel that CreateEditingElement
        /// returns.
        /// </summary>
        protected override DependencyProperty BindingProperty() => TextBox.TextProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // Must be set before ResetBinding calls CreateBinding. Then every keystroke is written
            // to the entity right away, not only when focus leaves.
            this.RaisePropertyChangeEvents = true;
            var panel = new DockPanel();
            var preview = new ContentControl { Width = 20, Margin = new Thickness(2, 0, 2, 0) };
            // The preview is docked right and added first, so the TextBox added later fills the
            // remaining width.
            DockPanel.SetDock(preview, System.Windows.Controls.Dock.Right);
            panel.Children.Add(preview);
            var textBox = new TextBox();
            // Runs on every text change, including the first value the binding pushes. Empty text
            // clears the preview, and any other text asks for a 16×16 icon.
            textBox.TextChanged += (s, e) => preview.Content = string.IsNullOrEmpty(textBox.Text) ? null : IconManager.GetPackIcon(textBox.Text, 16, 16);
            // The TextChanged handler is attached before the binding, so the initial bound value
            // already produces a preview.
            this.ResetBinding(textBox);
            this.SetAutomationElement(textBox);
            panel.Children.Add(textBox);
            return panel;
        }
    }

    /// <summary>图标编辑器的设置</summary>
    [Serializable]
    public class IconEditorConfig : BaseEditorConfig
    {
        /// <summary>提供的图标（图标的种类）；为空时任意名称</summary>
        public System.Collections.Generic.List<object> Sources { get; } = new System.Collections.Generic.List<object>();
    }

    /// <summary>
    /// Provides the view-configuration calls that select IconEditor for a property.
    /// </summary>
    public static class IconEditorExtension
    {
        /// <summary>图标名称（输入名称，显示其图标）</summary>
        public static WPFEntityPropertyViewMeta<T> UseIconEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
        {
            // Every PropertyEditorFactory instance shares one static registry, so this
            // registration is seen by all factories. Repeating it only overwrites the entry with
            // the same type.
            new PropertyEditorFactory().Set(IconEditor.EditorName, typeof(IconEditor));
            return meta.UseEditor(IconEditor.EditorName);
        }

        /// <summary>图标（名称），<paramref name="action"/> 设置编辑器（如只提供的图标种类）</summary>
        public static WPFEntityPropertyViewMeta<T> UseIconEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<IconEditorConfig> action)
        {
            var config = new IconEditorConfig();
            // A null action is allowed and leaves the default config.
            action?.Invoke(config);
            new PropertyEditorFactory().Set(IconEditor.EditorName, typeof(IconEditor));
            return meta.UseEditor(IconEditor.EditorName, config);
        }
    }
}
