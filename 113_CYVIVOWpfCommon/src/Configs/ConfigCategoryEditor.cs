/*
 * Edits a config detail's category through a read-only text box with a search button docked to its
 * right. Clicking the button or double-clicking the box opens a list dialog of the category entity
 * type. Confirming that dialog writes the chosen entity's id into the current
 * ConfigDetailViewModel's CategoryKey. The box only displays the value through a one-way binding,
 * so the dialog is the only way to change it.
 */
using CYVIVO.View.Workbench;
using CYVIVO.Common.Configs;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using System.Linq;

namespace CYVIVO.Wpf.Common.Configs {
  public class ConfigCategoryEditor : PropertyEditor<EditorConfig> {
    public const string EditorName = "ConfigCategoryEditor";

    protected override System.Windows.DependencyProperty BindingProperty() {
      return System.Windows.Controls.TextBox.TextProperty;
    }

    /// <summary>
    /// Reads the Category path one way, formats it with the view meta's value converter and checks
    /// it with the shared entity validation rule; nothing flows back from the box.
    /// </summary>
    protected override System.Windows.Data.Binding CreateBinding() {
      var viewMeta = Meta;
      var mp = (viewMeta.PropertyMeta).ManagedProperty;
      var binding = new System.Windows.Data.Binding() {
        Mode = System.Windows.Data.BindingMode.OneWay,
        Path = new System.Windows.PropertyPath("Category", mp),
        Converter = viewMeta.GetValueConverter()
      };
      binding.ValidationRules.Add(Controls.EntityValidationRule.Instance);
      return binding;
    }

    protected override System.Windows.FrameworkElement CreateEditingElement() {
      var dockPanel = new System.Windows.Controls.DockPanel();
      var button = new System.Windows.Controls.Button();
      button.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
      button.Padding = new System.Windows.Thickness(0);
      // Binding Width to the button's own ActualHeight keeps the button square at whatever height
      // the dock panel gives it.
      System.Windows.Data.Binding binding = new System.Windows.Data.Binding("ActualHeight") { RelativeSource = System.Windows.Data.RelativeSource.Self };
      button.SetBinding(System.Windows.FrameworkElement.WidthProperty, binding);
      button.Content = Windows.IconManager.GetPackIcon("Search");
      button.SetValue(System.Windows.Controls.DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
      button.Click += (s, e) => {
        this.PopupSelection();
      };
      // The button is left out of the tab order, so Tab moves focus straight to the text box.
      System.Windows.Input.KeyboardNavigation.SetIsTabStop(button, false);
      dockPanel.Children.Add(button);
      var textbox = new System.Windows.Controls.TextBox() {
        AcceptsReturn = false,
        TextWrapping = System.Windows.TextWrapping.Wrap,
        VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto,
        Name = this.Meta.Name,
        IsReadOnly = true,
      };
      textbox.MouseDoubleClick += (object o, System.Windows.Input.MouseButtonEventArgs e) => {
        this.PopupSelection();
      };
      this.ResetBinding(textbox);
      dockPanel.Children.Add(textbox);

      SetAutomationElement(textbox);
      RaisePropertyChangeEvents = true;
      return dockPanel;
    }

    protected void PopupSelection() {
      // Does nothing unless the current object is a ConfigDetailViewModel whose category type
      // derives from Domain.Entity; any other category type gets no dialog.
      var entity = this.Context.CurrentObject as ConfigDetailViewModel;
      if (entity == null) return;
      var categoryType = entity.ConfigViewModel.CategoryType;
      if (categoryType.IsSubclassOf(typeof(Domain.Entity))) {
        var template = new Templates.RootUITemplate(categoryType, "ListView");
        var ui = template.CreateUI();
        var listView = (ListLogicalView)ui.MainView;
        // Several rows can be selected, but only the first entry of SelectedEntities is used when
        // the dialog closes.
        listView.Control.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
        // If the list UI has a related query view, running that query fills the list; otherwise
        // the list loads its data directly.
        var queryView = ui.MainView.Relations.Select(p => p.View).OfType<QueryLogicalView>().FirstOrDefault();
        if (queryView == null) {
          listView.DataLoader.LoadDataAsync();
        } else {
          queryView.TryExecuteQuery();
        }
        WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, ui, w => {
          w.Title = "选择".L10N() + Meta.Label;
          w.Closed += (s, e) => {
            // Only a dialog result of 0 changes the key. With no row selected, the key is cleared
            // to null. With entities of ids 7 then 9 in SelectedEntities, the key becomes "7".
            if (w.Result == 0) {
              var selectedObject = listView.SelectedEntities.FirstOrDefault();
              if (selectedObject != null) {
                entity.CategoryKey = selectedObject.GetId()?.ToString();
              } else {
                entity.CategoryKey = null;
              }
            }
          };
        });
      }
    }
  }
}
