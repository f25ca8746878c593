/*
 * Edits an enum-typed property as a horizontal row of radio buttons. CreateEditingElement builds a
 * ListBox whose items are the EnumViewModel entries for the property's type with nullability
 * stripped, and binds the edited property to the ListBox's selected value. Each item is
 * re-templated as a RadioButton whose check state follows the item's selection, so clicking a
 * button selects that enum value and the ListBox writes it back through the binding.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Reflection;
using CYVIVO.Utils;
using CYVIVO.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Editors
{
    public class RadioEditor : CYVIVO.Wpf.Editors.PropertyEditor<EditorConfig>
    {
        public const string EditorName = "RadioEditor";

        /// <summary>
        /// The framework binds the edited property here; because SelectedValuePath is EnumValue,
        /// the bound value is the enum value itself, not the EnumViewModel item.
        /// </summary>
        protected override DependencyProperty BindingProperty()
        {
            return ListBox.SelectedValueProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            var listBox = new ListBox
            {
                BorderThickness = new Thickness(0),
                Background = null,
                VerticalAlignment = VerticalAlignment.Center,
                ItemsSource = EnumViewModel.GetByEnumType(TypeHelper.IgnoreNullable(Meta.PropertyType)),
                SelectedValuePath = nameof(EnumViewModel.EnumValue),
                ItemsPanel =  CreateItemsPanelTemplate(),
                ItemContainerStyle = CreateRadioItemStyle()
            };
            // These run only after the ListBox is fully configured; AddReadOnlyComponent is given
            // IsEnabled and false, tying the read-only state to disabling the whole list.
            ResetBinding(listBox);
            SetAutomationElement(listBox);
            AddReadOnlyComponent(listBox, UIElement.IsEnabledProperty, false);
            return listBox;
        }

        private static ItemsPanelTemplate CreateItemsPanelTemplate()
        {
            var itemsPanelTemplate = new FrameworkElementFactory(typeof(StackPanel));
            // Horizontal orientation lays the radio buttons out in one row instead of the
            // ListBox's default vertical stack.
            itemsPanelTemplate.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(itemsPanelTemplate);
        }

        private static Style CreateRadioItemStyle()
        {
            var radioButton = new FrameworkElementFactory(typeof(RadioButton));
            radioButton.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 20, 0));
            radioButton.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            // IsChecked is bound two-way to the owning ListBoxItem's IsSelected, so checking a
            // button selects its item and a selection change updates the checks.
            radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay, RelativeSource = RelativeSource.TemplatedParent });
            // The templated ListBoxItem's Content is the EnumViewModel item, so each button shows
            // that item's TranslatedLabel.
            radioButton.SetBinding(ContentControl.ContentProperty, new Binding("Content.TranslatedLabel") { RelativeSource = RelativeSource.TemplatedParent });
            var template = new ControlTemplate(typeof(ListBoxItem)) { VisualTree = radioButton };
            var style = new Style(typeof(ListBoxItem));
            style.Setters.Add(new Setter(Control.TemplateProperty, template));
            return style;
        }
    }
}
