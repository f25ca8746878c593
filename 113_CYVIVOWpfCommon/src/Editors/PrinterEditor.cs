/*
 * Provides a property editor that lets the user pick one of the machine's installed printers from
 * a combo box bound through SelectedItem. When the property metadata asks for a lock button, the
 * combo box starts disabled and a toggle button beside it switches it between locked and unlocked.
 */
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Windows;

namespace CYVIVO.Wpf.Common.Editors
{
    public class PrinterConfig : BaseEditorConfig
    {
    }

    public class PrinterEditor : PropertyEditor<PrinterConfig>
    {
         public const string EditorName = "PrinterEditor";
         /// <summary>
         /// Metadata key read in CreateEditingElement; when it is absent the default is false and
         /// no lock button is built.
         /// </summary>
         public const string HasLockButtonPropertyName = "HasLockButton";
         protected override DependencyProperty BindingProperty()
        {
            // The bound value is the selected item, which is one of the printer name strings added
            // to the combo box.
            return Selector.SelectedItemProperty;
        }
        protected override FrameworkElement CreateEditingElement()
        {
            var cbx = new ComboBox();
            foreach (var printerName in PrinterSettings.InstalledPrinters)
            {
                cbx.Items.Add(printerName );
            }

            var d = new DockPanel();

            if (Meta.GetPropertyOrDefault(HasLockButtonPropertyName,false))
            {
                var btnLock = new ToggleButton();
                btnLock.SetResourceReference(FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
                btnLock.Padding = new Thickness(0);
                // Width follows the button's own ActualHeight, so the button stays square at
                // whatever height the panel gives it.
                btnLock.SetBinding(FrameworkElement.WidthProperty,
                    new Binding("ActualHeight") {RelativeSource = RelativeSource.Self});

                var iconPack = IconManager.GetPackIcon("Lock", 20, 20);
                iconPack.Width = 16;
                btnLock.Content = iconPack;

                // Docked right and added before the combo box, so the combo box, as the last
                // child, fills the remaining width.
                btnLock.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
                KeyboardNavigation.SetIsTabStop(btnLock, false);
                btnLock.IsChecked = true;
                d.Children.Add(btnLock);
                // Checked means locked: the Lock icon shows and the combo box is disabled;
                // unchecking shows Unlock and enables it.
                btnLock.Click += (s, e) =>
                {
                    if (btnLock.IsChecked == true)
                    {
                        btnLock.Content = IconManager.GetPackIcon("Lock", 20, 20);
                        cbx.IsEnabled = false;
                    }
                    else
                    {
                        btnLock.Content = IconManager.GetPackIcon("Unlock", 20, 20);
                        cbx.IsEnabled = true;
                    }
                };
                // Matches the initial IsChecked = true, because setting IsChecked in code does not
                // raise Click.
                cbx.IsEnabled = false;
            }

            d.Children.Add(cbx);
            ResetBinding(cbx);
            return d;
        }
    }
}
