/*
 * Property editor for a Pusher's receiver summary: a read-only text box plus a square search
 * button, either of which opens a dialog hosting ReceiverControl for the current Pusher. The
 * control edits the pusher's ReceiverList in place, so changes are already in the list when the
 * dialog closes. The OK result only triggers the change notifications.
 */
using CYVIVO.Alert;
using CYVIVO.MetaModel.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace CYVIVO.Wpf.Alert
{
    public class ReceiverSetSelectorEditor: PropertyEditor<EditorConfig>
    {
        public const string EditorName = "ReceiverSetSelectorEditor";

        protected override System.Windows.FrameworkElement CreateEditingElement()
        {
            var grid = new DockPanel() {  };
            var button = new Button();
            button.SetResourceReference(FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
            button.Padding = new System.Windows.Thickness(0);


            var bd = new Binding("ActualHeight");
            bd.RelativeSource = RelativeSource.Self;
            button.SetBinding(Button.WidthProperty, bd);



            var packIcon = IconManager.GetPackIcon("Search", 16, 16);
            button.Content = packIcon;
            button.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            button.Click += (s,e) => PopupSelection();
            KeyboardNavigation.SetIsTabStop(button, false);
            grid.Children.Add(button);


            var textBox = new TextBox
            {
                AcceptsReturn = false,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Name = Meta.Name,
                IsReadOnly = true,
            };
            textBox.MouseDoubleClick += (o,e)=> PopupSelection();
            ResetBinding(textBox);
            grid.Children.Add(textBox);
            SetAutomationElement(textBox);
            this.RaisePropertyChangeEvents = true;
            return grid;
        }
        protected override System.Windows.DependencyProperty BindingProperty()
        {
            return TextBox.TextProperty;
        }
        protected void PopupSelection()
        {
            try
            {
                var entity = Context.CurrentObject.CastTo<Pusher>();
                // With no Pusher as the current object, a message is shown and no dialog opens.
                if (entity == null)
                {
                    ClientRuntime.MessageService.ShowMessage("请先选择".L10N());
                    return;
                }
             
                var receiverControl = new ReceiverControl(entity);
                receiverControl.VerticalAlignment = VerticalAlignment.Top;
                // A new GUID in "N" format, 32 hex digits, gives each opening its own dialog key.
                // The StackPanel wrapper lets the control keep its top alignment.
                ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), new StackPanel { Children =  { receiverControl},}, w => {
                    w.Title = "接收人设置".L10N();
                    w.MinHeight = 200;
                    w.MinWidth = 500;
                    w.Width = 900;
                    w.Height = 500;
                    // This runs in Closed, after the window is gone. On OK, raising notifications
                    // for all properties refreshes values derived from ReceiverList, such as the
                    // joined receiver text.
                    w.Closed += (o, e) =>
                    {
                        if (w.Result == DialogResult.OK)
                        {
                            entity.NotifyAllPropertiesChanged();
                        }

                    };
                });
            }
            catch (Exception ex)
            {
                ex.Alert();
            }
        }
    }
}
