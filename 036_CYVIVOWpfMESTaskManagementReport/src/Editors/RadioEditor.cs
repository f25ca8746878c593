/*
 * Edits an enum property as a horizontal row of radio buttons by restyling a ListBox. Items come
 * from EnumViewModel for the property's type, and the selected value is read from each item's
 * EnumValue. Each ListBoxItem's template is replaced by a RadioButton whose checked state is tied
 * to the item's IsSelected. In read-only mode the whole list is disabled.
 */
using System.Windows;
using System.Windows.Controls;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Reflection;
using CYVIVO.Utils;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Editors
{
  public class RadioEditor : PropertyEditor<EditorConfig>
  {
    public const string EditorName = "RadioEditor";

    protected override System.Windows.DependencyProperty BindingProperty()
    {
      // The editor binds to SelectedValue, and together with SelectedValuePath the property
      // receives the EnumValue of the chosen item.
      return ListBox.SelectedValueProperty;
    }

    protected override System.Windows.FrameworkElement CreateEditingElement()
    {
      ListBox element = new ListBox()
      {
        BorderThickness = new Thickness(0),
        Background = null,
        VerticalAlignment = VerticalAlignment.Center,
        ItemsSource = EnumViewModel.GetByEnumType(Meta.PropertyType.IgnoreNullable()),
        SelectedValuePath = "EnumValue",
        ItemsPanel = CreateItemsPanelTemplate(),
        ItemContainerStyle = CreateRadioItemStyle()
      };

      ResetBinding(element);
      SetAutomationElement(element);

      // When the property is read-only, IsEnabled is set to false, so no radio button can be
      // clicked.
      AddReadOnlyComponent(element, UIElement.IsEnabledProperty, false);

      return element;
    }

    private static ItemsPanelTemplate CreateItemsPanelTemplate()
    {
      FrameworkElementFactory stackPanelFactory = new FrameworkElementFactory(typeof(StackPanel));
      // A horizontal StackPanel lays the radio buttons out in one row.
      stackPanelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

      return new ItemsPanelTemplate() { VisualTree = stackPanelFactory };
    }

    private static Style CreateRadioItemStyle()
    {
      FrameworkElementFactory radioFactory = new FrameworkElementFactory(typeof(RadioButton));
      // A 20-unit right margin spaces each option from the next.
      radioFactory.SetValue(RadioButton.MarginProperty, new Thickness(0, 0, 20, 0));
      radioFactory.SetValue(RadioButton.VerticalAlignmentProperty, VerticalAlignment.Center);
      // The TwoWay binding to the templated ListBoxItem means a click selects the item and so
      // updates SelectedValue. Selecting the item from code checks the matching radio.
      radioFactory.SetBinding(RadioButton.IsCheckedProperty, new System.Windows.Data.Binding("IsSelected") { Mode = System.Windows.Data.BindingMode.TwoWay, RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.TemplatedParent) });
      // The item content is an EnumViewModel, and its TranslatedLabel becomes the radio's text.
      radioFactory.SetBinding(ContentControl.ContentProperty, new System.Windows.Data.Binding("Content.TranslatedLabel") { RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.TemplatedParent) });

      ControlTemplate listBoxItemTemplate = new ControlTemplate(typeof(ListBoxItem))
      {
        VisualTree = radioFactory
      };

      Style itemContainerStyle = new Style(typeof(ListBoxItem));
      // This replaces the whole item template, so the ListBox's usual selection highlight is not
      // drawn.
      itemContainerStyle.Setters.Add(new Setter(ListBoxItem.TemplateProperty, listBoxItemTemplate));

      return itemContainerStyle;
    }
  }
}
