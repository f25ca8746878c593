/*
 * Property editor for DashboardSettings.UITemplate. It shows the value in a read-only text box
 * next to a search button. A click on the button or a double-click on the text box opens a dialog
 * listing every non-abstract DashboardTemplate subclass found in loaded modules outside the Entity
 * assembly. Pressing OK, or double-clicking a row through RowDoubleClickBehavior, writes that
 * type's qualified name to the current settings object. The list is rebuilt each time the dialog
 * opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;


using CYVIVO.Dashboard.Definitions;
using CYVIVO.Dashboard.ViewModels;

using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Modules;
using CYVIVO.Wpf.Dashboard.Behaviors;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Windows;

namespace CYVIVO.Wpf.Dashboard.Editors
{
    /// <summary>
    /// AssemblyEditor编辑器
    /// </summary>
    class AssemblyEditor : PropertyEditor<EditorConfig>
    {
        /// <summary>
        /// View configs pass this name to UseEditor to select this editor.
        /// </summary>
        public const string EditorName = "AssemblyEditor";

        protected override FrameworkElement CreateEditingElement()
        {
            var dockPanel = new DockPanel();

            var btnSelect = new Button();
            btnSelect.SetResourceReference(Button.StyleProperty, "ImageButtonBaseStyle");
            btnSelect.Padding = new Thickness(0);
            // Binding Width to the button's own ActualHeight keeps the button square as the row
            // height changes.
            var btnBinding = new Binding("ActualHeight") { RelativeSource = RelativeSource.Self };
            btnSelect.SetBinding(Button.WidthProperty, btnBinding);
            btnSelect.Content = IconManager.GetPackIcon("Search", 16, 16);
            btnSelect.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            btnSelect.Click += (s, e) => { this.PopupSelection(); };
            KeyboardNavigation.SetIsTabStop(btnSelect, false);
            dockPanel.Children.Add(btnSelect);

            // The box is read-only, so the value changes only through the selection dialog.
            var textBox = new TextBox
            {
                AcceptsReturn = false,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Name = Meta.Name,
                IsReadOnly = true
            };
            textBox.MouseDoubleClick += (o, e) => { this.PopupSelection(); };
            ResetBinding(textBox);
            dockPanel.Children.Add(textBox);
            this.SetAutomationElement(textBox);

            RaisePropertyChangeEvents = true;

            return dockPanel;

        }

        /// <summary>
        /// Builds a list UI for AssemblyViewModel from the ListView group, fills it through
        /// BindData, and turns on the check-box selector column of its table view.
        /// </summary>
        private ControlResult CreateControl()
        {
            var ui = new ListUITemplate<AssemblyViewModel>()
            {
                ViewGroup = "ListView"
            }.CreateUI();
            this.BindData(ui);
            ((ui.MainView as CYVIVO.Wpf.ListLogicalView).Control.View as TableView).ShowCheckBoxSelectorColumn = true;
            return ui;
        }

        private void BindData(ControlResult ui)
        {
            var list = new EntityList<AssemblyViewModel>();

            var allModules = AppRuntime.GetAllModules();

            foreach(var module in allModules)
            {
                // Modules in the same assembly as Entity are skipped. From the rest, only concrete
                // DashboardTemplate subclasses become rows.
                if(module.Assembly != typeof(Entity).Assembly)
                {
                    foreach(var type in module.Assembly.GetTypesSafely())
                    {
                        if(!type.IsAbstract && type.IsSubclassOf(typeof(Wpf.Dashboard.Templates.DashboardTemplate)))
                        {
                            list.Add(new AssemblyViewModel(type));
                        }
                    }
                }
            }

            ui.MainView.Data = list;
        }

        private void PopupSelection()
        {
            var controlResult = CreateControl();
            var mainView = controlResult.MainView as CYVIVO.Wpf.ListLogicalView;
            // The chosen template is written straight to this settings object.
            var settings = this.Context.CurrentObject as DashboardSettings;
            var dialog = new DXDialog()
            {
                Buttons = DialogButtons.OkCancel,
                Width = 700,
                Height = 500,
                Title = "选择程序集".L10N(),
                ResizeMode = ResizeMode.NoResize
            };
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Double-clicking a data row closes the dialog as if OK were pressed.
            mainView.AttachBehavior(new RowDoubleClickBehavior(dialog));
            dialog.Content = controlResult.Control;
            dialog.Loaded += (s, e) =>
            {
                dialog.OkButton.Content = "确定".L10N();
                dialog.CancelButton.Content = "取消".L10N();
            };

            // Only the current row is read, even if several rows are checked. With no current row,
            // UITemplate is left unchanged.
            if (dialog.ShowDialog() == true)
            {
                var asmvm = mainView.Current as AssemblyViewModel;
                if (asmvm != null)
                {
                    settings.UITemplate = asmvm.ClassType.GetQualifiedName();
                }
            }
        }

        /// <summary>
        /// The editor's value is bound to the text box's Text.
        /// </summary>
        protected override DependencyProperty BindingProperty()
        {
            return TextBox.TextProperty;
        }
    }
}
