/*
 * Edits an enum-typed property as a horizontal row of radio buttons. The element is a ListBox
 * holding one EnumViewModel per enum value, and each item's template is replaced by a RadioButton.
 * The property binding targets SelectedValue. SelectedValuePath makes that value the enum member
 * itself rather than its wrapper. Nullable enum properties use their underlying enum type for the
 * items.
 */
using CYVIVO.Utils;
using CYVIVO.Reflection;
using CYVIVO.MetaModel.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.Editors
{
    public class RadioEditor : PropertyEditor<EditorConfig>
    {
        public const string EditorName = "RadioEditor";

        protected override DependencyProperty BindingProperty()
        {
            return Selector.SelectedValueProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            // No border and no background, so only the radio buttons show.
            var listBox = new ListBox
            {
                BorderThickness = new Thickness(0),
                Background = null,
                VerticalAlignment = VerticalAlignment.Center,
                ItemsSource = EnumViewModel.GetByEnumType(TypeHelper.IgnoreNullable(this.Meta.PropertyType)),
                SelectedValuePath = nameof(EnumViewModel.EnumValue),
                ItemsPanel = CreateItemsPanelTemplate(),
                ItemContainerStyle = CreateRadioItemStyle(),
            };

            this.ResetBinding(listBox);
            this.SetAutomationElement(listBox);
            this.AddReadOnlyComponent(listBox, UIElement.IsEnabledProperty, false);

            return listBox;
        }

        private static ItemsPanelTemplate CreateItemsPanelTemplate()
        {
            var itemsPanelTemplateFactory = new FrameworkElementFactory(typeof(StackPanel));
            itemsPanelTemplateFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(itemsPanelTemplateFactory);
        }

        private static Style CreateRadioItemStyle()
        {
            var radioFactory = new FrameworkElementFactory(typeof(RadioButton));
            // The 20-unit right margin spaces the buttons apart in the horizontal row.
            radioFactory.SetValue(RadioButton.MarginProperty, new Thickness(0, 0, 20, 0));
            radioFactory.SetValue(RadioButton.VerticalAlignmentProperty, VerticalAlignment.Center);
            // TwoWay to the ListBoxItem's IsSelected. Checking a radio selects its item, the
            // ListBox's single selection deselects the previous item, and that unchecks its radio
            // and updates SelectedValue.
            radioFactory.SetBinding(RadioButton.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay, RelativeSource = RelativeSource.TemplatedParent });
            // Each item's Content is its EnumViewModel, so the caption is that model's
            // TranslatedLabel.
            radioFactory.SetBinding(RadioButton.ContentProperty, new Binding($"{nameof(ListBoxItem.Content)}.{nameof(EnumViewModel.TranslatedLabel)}") { RelativeSource = RelativeSource.TemplatedParent });

            var controlTemplate = new ControlTemplate(typeof(ListBoxItem)) { VisualTree = radioFactory };

            return new Style(typeof(ListBoxItem))
            {
                Setters = { new Setter(ListBoxItem.TemplateProperty, controlTemplate) },
            };
        }
    }
}
