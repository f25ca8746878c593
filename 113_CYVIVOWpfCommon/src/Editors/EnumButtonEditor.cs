/*
 * Edits an enum property as a row of toggle buttons. A ListBox lists the EnumViewModel entries of
 * the enum type (a nullable enum is unwrapped first). Each item is templated as a ToggleButton
 * whose IsChecked follows the item's selection. The property binds to SelectedValue, which
 * SelectedValuePath maps to the entry's EnumValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using CYVIVO.MetaModel.View;
using CYVIVO.Reflection;
using CYVIVO.Utils;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Editors
{
    /// <summary>
    /// 枚举按钮：枚举的每个值一个按钮（显示值的标签），按下的为属性的值
    /// </summary>
    public class EnumButtonEditor : PropertyEditor<EditorConfig>
    {
        /// <summary>
        /// Because SelectedValuePath is EnumValue, the property receives the raw enum value rather
        /// than the view model.
        /// </summary>
        protected override DependencyProperty BindingProperty() => Selector.SelectedValueProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            this.RaisePropertyChangeEvents = true;
            var panel = new FrameworkElementFactory(typeof(WrapPanel));
            var button = new FrameworkElementFactory(typeof(ToggleButton));
            button.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
            button.SetValue(FrameworkElement.MinWidthProperty, 60d);
            // The two-way binding to the ListBoxItem's IsSelected makes a click select that item.
            // The ListBox's default single selection then unselects the previous one, so at most
            // one button stays checked.
            button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay, RelativeSource = RelativeSource.TemplatedParent });
            // The templated parent is the ListBoxItem, whose Content is the EnumViewModel, so the
            // button shows its TranslatedLabel.
            button.SetBinding(ContentControl.ContentProperty, new Binding($"{nameof(ListBoxItem.Content)}.{nameof(EnumViewModel.TranslatedLabel)}") { RelativeSource = RelativeSource.TemplatedParent });
            var listBox = new ListBox
            {
                BorderThickness = new Thickness(0),
                Background = null,
                ItemsSource = EnumViewModel.GetByEnumType(TypeHelper.IgnoreNullable(this.Meta.PropertyType)),
                SelectedValuePath = nameof(EnumViewModel.EnumValue),
                ItemsPanel = new ItemsPanelTemplate(panel),
                ItemContainerStyle = new Style(typeof(ListBoxItem)) { Setters = { new Setter(ListBoxItem.TemplateProperty, new ControlTemplate(typeof(ListBoxItem)) { VisualTree = button }) } },
            };
            // ItemsSource and SelectedValuePath are already set when the binding is attached.
            this.ResetBinding(listBox);
            this.SetAutomationElement(listBox);
            return listBox;
        }
    }
}
