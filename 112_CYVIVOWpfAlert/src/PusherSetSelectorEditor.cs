/*
 * Property editor that shows a read-only text box with a search button docked to its right.
 * Clicking the button or double-clicking the text opens a dialog listing every Pusher, so the user
 * can choose the push methods of the current Severity. CreateEditingElement builds the control and
 * binds its text through BindingProperty, and PopupSelection runs the dialog. When the dialog
 * closes with OK, the Severity's Details are rebuilt from the selection and change notifications
 * are raised.
 */
using CYVIVO.Alert;
using CYVIVO.Domain;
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
    public class PusherSetSelectorEditor : PropertyEditor<EditorConfig>
    {
        public const string EditorName = "PusherSetSelectorEditor";

        protected override System.Windows.FrameworkElement CreateEditingElement()
        {
            var grid = new DockPanel() {  };
            var button = new Button();
            button.SetResourceReference(FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
            button.Padding = new System.Windows.Thickness(0);


            // Binding Width to the button's own ActualHeight keeps the button square as the row
            // height changes.
            var bd = new Binding("ActualHeight");
            bd.RelativeSource = RelativeSource.Self;
            button.SetBinding(Button.WidthProperty, bd);


            
            var packIcon = IconManager.GetPackIcon("Search", 16, 16);
            button.Content = packIcon;
            // The button is docked right and added before the text box, so the text box, as the
            // DockPanel's last child, fills the remaining width.
            button.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            button.Click += (s,e) => PopupSelection();
            // Tab skips the button, so keyboard focus moves from the text box straight to the next
            // editor.
            KeyboardNavigation.SetIsTabStop(button, false);
            grid.Children.Add(button);


            // The text is read-only, so the value changes only through the selection dialog.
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
                var entity = Context.CurrentObject.CastTo<Severity>();
                // With no Severity as the current object, a message is shown and no dialog opens.
                if (entity == null)
                {
                    ClientRuntime.MessageService.ShowMessage("请先选择".L10N());
                    return;
                }
                ListLogicalView form = AutoUI.ViewFactory.CreateListView(typeof(Pusher), "SelectView");
                // The list offers all pushers, unfiltered, whatever is already in Details.
                form.Data = RF.GetAll<Pusher>();
                ClientRuntime.Workbench.ShowDialog(form, w => {
                    w.Title = "选择推送方式".L10N();
                    w.MinHeight = 200;
                    w.MinWidth = 500;
                    w.Width = 500;
                    w.Closing += (o, e) =>
                    {
                        // Any result other than OK leaves Details untouched.
                        if (w.Result == DialogResult.OK)
                        {
                            // The selection replaces Details rather than merging with it, so OK
                            // with nothing selected leaves Details empty.
                            entity.Details.Clear();
                            form.SelectedEntities.ForEach(p =>{
                                var p2 = p as Pusher;
                                SeverityDetail detail = new SeverityDetail();
                                detail.Pusher = p2;
                                // Every rebuilt detail is a new record, even for a pusher that was
                                // already in the list.
                                detail.PersistenceStatus = Domain.PersistenceStatus.New;
                                entity.Details.Add(detail);
                            });
                            // Details was changed in place, so notifications are raised for all
                            // properties to refresh bound views.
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
