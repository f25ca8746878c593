/*
 * Edits an EditorConfig property through a read-only DevExpress ButtonEdit. Its single apply
 * button, or a double-click, opens a PropertyGridControl dialog. The dialog shows the object
 * stored under "Config" in the current EntityPropertyViewMetadataVer's LocalContext. On OK, that
 * object is serialized to JSON into the metadata's Config text. The panel's IsEnabled is bound to
 * EditorName through EditorNameConverter, so the editor can be used only once an editor name is
 * set.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.PropertyGrid;
using CYVIVO;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.MetaModel.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Newtonsoft.Json;

namespace CYVIVO.Wpf.Mda.ViewMetadatas.Editors
{
    public class ConfigValueSelectorEditor : PropertyEditor<EditorConfig>
    {
        public const string EditorName = "ConfigValueSelectorEditor";

        protected override FrameworkElement CreateEditingElement()
        {
            var dockPanel = new DockPanel();
            var popButton = new DevExpress.Xpf.Editors.ButtonInfo();
            var popButtonEdit = new DevExpress.Xpf.Editors.ButtonEdit();
            popButton.GlyphKind = DevExpress.Xpf.Editors.GlyphKind.Apply;
            popButtonEdit.IsTextEditable = false;
            // Turning off the default button and text editing leaves the apply button and a
            // double-click as the only ways into the dialog.
            popButtonEdit.AllowDefaultButton = false;
            popButtonEdit.Padding = new Thickness(0);
            popButtonEdit.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            popButtonEdit.Buttons.Add(popButton);
            popButton.Click += (o, e) =>
            {
                PopupSelection();
            };
            KeyboardNavigation.SetIsTabStop(popButtonEdit, false);
            dockPanel.Children.Add(popButtonEdit);

            popButtonEdit.MouseDoubleClick += (o, e) =>
             {
                 PopupSelection();
             };

            RaisePropertyChangeEvents = true;
            // The path resolves against the panel's inherited DataContext, and the converter turns
            // a null, non-string or empty EditorName into false.
            Binding bindingTo = new Binding("EditorName");
            bindingTo.Mode = BindingMode.TwoWay;
            bindingTo.Converter = new EditorNameConverter();
            dockPanel.SetBinding(FrameworkElement.IsEnabledProperty, bindingTo);
            return dockPanel;
        }

        private void PopupSelection()
        {
            try
            {
                var propertyViewMeta = Context.CurrentObject.CastTo<EntityPropertyViewMetadataVer>();
                var ctl = new PropertyGridControl();
                ctl.ShowCategories = CategoriesShowMode.WhenHasMultipleCategories;
                ctl.ShowDescriptionIn = DescriptionLocation.BelowProperties;
                ctl.ExpandCategoriesWhenSelectedObjectChanged = true;
                ctl.SelectedObject = propertyViewMeta.LocalContext["Config"];
                var result = WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, Guid.NewGuid().ToString(), ctl);
                // The Config text changes only on OK; any other result leaves the stored JSON as
                // it was.
                if (result == DialogResult.OK)
                {
                    var configTxt = JsonConvert.SerializeObject(ctl.SelectedObject);
                    propertyViewMeta.Config = configTxt;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the cast, the dialog or serialization is shown to the user
                // through Alert and is not rethrown.
                ex.Alert();
            }
        }

        protected override DependencyProperty BindingProperty()
        {
            return TextEditBase.TextProperty;
        }
    }
    public class EditorNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {                
                return !value.ToString().IsNullOrEmpty();
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
