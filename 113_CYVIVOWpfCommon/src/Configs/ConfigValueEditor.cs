/*
 * Edits a config value through a read-only text box and an edit button that opens a details dialog
 * for the value's own type. The dialog works on a fresh copy of the current IConfigValue's
 * ConfigValue. The original stays untouched until the dialog closes with result 0, and then the
 * copy replaces it.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using CYVIVO.View.Workbench;
using System;

namespace CYVIVO.Wpf.Common.Configs {
  public class ConfigValueEditor : PropertyEditor<EditorConfig> {
    public const string EditorName = "ConfigValueEditor";

    protected override System.Windows.DependencyProperty BindingProperty() {
      return System.Windows.Controls.TextBox.TextProperty;
    }

    protected override System.Windows.FrameworkElement CreateEditingElement() {
      var dockPanel = new System.Windows.Controls.DockPanel();
      var button = new System.Windows.Controls.Button();
      button.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
      button.Padding = new System.Windows.Thickness(0);
      System.Windows.Data.Binding binding = new System.Windows.Data.Binding("ActualHeight") { RelativeSource = System.Windows.Data.RelativeSource.Self };
      button.SetBinding(System.Windows.FrameworkElement.WidthProperty, binding);
      button.Content = Windows.IconManager.GetPackIcon("Edit");
      button.SetValue(System.Windows.Controls.DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
      button.Click += (s, e) => {
        this.PopupEdit();
      };
      System.Windows.Input.KeyboardNavigation.SetIsTabStop(button, false);
      dockPanel.Children.Add(button);
      var textbox = new System.Windows.Controls.TextBox() {
        AcceptsReturn = false,
        TextWrapping = System.Windows.TextWrapping.Wrap,
        VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto,
        Name = this.Meta.Name,
        IsReadOnly = true,
      };
      this.ResetBinding(textbox);
      dockPanel.Children.Add(textbox);

      SetAutomationElement(textbox);
      RaisePropertyChangeEvents = true;
      return dockPanel;
    }

    /// <summary>
    /// Activator.CreateInstance makes the working copy, so the current object's ValueType needs a
    /// parameterless constructor and must produce a ConfigValue.
    /// </summary>
    protected virtual void PopupEdit() {
      // The copy takes over value-list, reference-UI, internal-list and external-list items from
      // the existing value.
      var clone = new CloneOptions(
        Domain.CloneActions.ValueListItem |
        Domain.CloneActions.ReferenceUI |
        Domain.CloneActions.InternalListItem |
        Domain.CloneActions.ExternalListItem
      );
      var entity = this.Context.CurrentObject as IConfigValue;
      var template = new DetailsUITemplate(entity.ValueType, "DetailsView");
      var ui = template.CreateUI();
      var value = Activator.CreateInstance(entity.ValueType) as ConfigValue;
      // When there is no existing value, the dialog starts from the new instance's initial state.
      if (entity.ConfigValue != null) {
        value.Clone(entity.ConfigValue, clone);
      }
      ui.MainView.Data = value;
      WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, ui, w => {
        w.Title = "选择".L10N() + Meta.Label;
        w.MinWidth = 400;
        w.Height = DialogHelper.GetHeight(ui.MainView.Meta);
        w.Width = 600;
        // The dialog edits value directly, so the only step on confirm is the assignment; any
        // other result drops the copy and leaves the entity unchanged.
        w.Closing += (s, e) => {
          if (w.Result == 0) {
            entity.ConfigValue = value;
          }
        };
      });
    }
  }
}
