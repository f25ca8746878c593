/*
 * A property editor for a pusher's MessageTemplate text, built like the alerter config editor: a
 * read-only, non-wrapping text box with a search button. The button or a double-click opens a
 * dialog showing a template object that the pusher's sender creates and loads from the stored
 * string. A menu above the form has a syntax-template item that inserts the text of
 * RazorTemplate.txt at the caret of the focused text box. On OK the template is validated and its
 * ToString result is written back to the pusher.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CYVIVO.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Windows;

namespace CYVIVO.Wpf.Alert
{
    public class MessageTemplateSelectorEditor : PropertyEditor<EditorConfig>
    {
        /// <summary>
        /// Module registers the editor type under this name.
        /// </summary>
        public const string EditorName = "MessageTemplateSelectorEditor";

        protected override FrameworkElement CreateEditingElement()
        {
            var grid = new DockPanel();
            var buttonedit = new System.Windows.Controls.Button();
            buttonedit.SetResourceReference(FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
            buttonedit.Padding = new Thickness(0);
            buttonedit.SetBinding(FrameworkElement.WidthProperty, new Binding("ActualHeight") { RelativeSource = RelativeSource.Self });
            buttonedit.Content = IconManager.GetPackIcon("Search", 16, 16);
            buttonedit.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            buttonedit.Click += (s, e) =>
            {
                this.PopupSelection();
            };
            KeyboardNavigation.SetIsTabStop(buttonedit, false);

            grid.Children.Add(buttonedit);
            var textEditor = new System.Windows.Controls.TextBox
            {
                AcceptsReturn = false,
                TextWrapping = TextWrapping.NoWrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Name = Meta.Name,
                IsReadOnly = true
            };

            textEditor.MouseDoubleClick += (o, e) => { this.PopupSelection(); };

            ResetBinding(textEditor);
            grid.Children.Add(textEditor);
            SetAutomationElement(textEditor);
            RaisePropertyChangeEvents = true;
            return grid;
        }

        protected override DependencyProperty BindingProperty()
        {
            return TextBox.TextProperty;
        }

        protected void PopupSelection()
        {
            try
            {
                // CastTo expects the edited object to be a Pusher. With no push plug chosen, a
                // message is shown and the sender lookup is never reached.
                CYVIVO.Alert.Pusher pusher = Context.CurrentObject.CastTo<CYVIVO.Alert.Pusher>();
                if (pusher.PushPlug == null)
                {
                    ClientRuntime.MessageService.ShowMessage(@"请先选择推送模块".L10N());
                    return;
                }
                // Because of the as cast, a sender that is not a SenderBase leaves senderbase
                // null; the exception from the next call then lands in the catch below.
                SenderBase senderbase = AppRuntime.Service.Resolve<PushPlugController>().GetSender(pusher.PushPlug) as SenderBase;
                // A fresh template from the sender is initialized from the stored string before
                // binding, so the dialog starts from the current template.
                MessageTemplateBase messageTemplate = senderbase.CreateMessageTemplate();
                var view = AutoUI.ViewFactory.CreateDetailView(messageTemplate.GetType(), "DetailsView");
                messageTemplate.Initialize(pusher.MessageTemplate);
                view.Data = messageTemplate;
                // The menu is placed above the detail view in the dialog's stack panel.
                Menu tabMenu = new Menu();
                MenuItem codeMenuItem = new MenuItem();
                codeMenuItem.Header = "代码";

                MenuItem RazorMenuItem = new MenuItem();
                RazorMenuItem.Header = "语法模板";
                tabMenu.Items.Add(codeMenuItem);
                tabMenu.Items.Add(RazorMenuItem);
                RazorMenuItem.Click += (o, e) =>
                {
                    // A WPF menu is its own focus scope, so clicking it leaves keyboard focus in
                    // the field the user was editing, and the text goes there. If focus is not on
                    // a TextBox, nothing happens.
                    if (Keyboard.FocusedElement is TextBox)
                    {
                        TextBox textBox = Keyboard.FocusedElement as TextBox;
                        string RazorTemplate = GetRazorTemplate();
                        // A missing file returns an empty string, and a whitespace-only file also
                        // inserts nothing.
                        if (RazorTemplate.IsNullOrWhiteSpace())
                            return;
                        // Example: with text "ab", caret 1 and template "X", the text becomes
                        // "aXb" and the caret is set to 2, just after the insert, since assigning
                        // Text moves the caret.
                        int pos = textBox.CaretIndex;
                        textBox.Text = textBox.Text.Insert(pos, RazorTemplate);
                        textBox.CaretIndex = pos + RazorTemplate.Length;
                    }
                };

                var detailView = view.Control;
                detailView.VerticalAlignment = VerticalAlignment.Top;

                StackPanel stackPanel = new StackPanel();
                stackPanel.Children.Add(tabMenu);
                stackPanel.Children.Add(detailView);
                ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), stackPanel, w =>
                {
                    w.Title = view.Meta.Label;
                    w.MinHeight = 200;
                    w.MinWidth = 400;
                    w.Width = 680;
                    w.DefaultButton = DialogResult.Cancel;
                    // Validation runs only when closing with OK, so invalid data keeps the
                    // dialog open then; the template is saved only on OK.
                    w.Closing += (o, e) =>
                    {
                        if (w.Result != DialogResult.OK)
                            return;
                        var brokenRules = CYVIVO.Domain.Validation.Validator.Validate(view.Data);
                        if (brokenRules.Count > 0)
                        {
                            ClientRuntime.MessageService.ShowMessage("属性错误：{0}".L10nFormat(brokenRules));
                            e.Cancel = true;
                        }
                        else if (w.Result == DialogResult.OK)
                        {
                            // Stores the serialized template and refreshes the bindings so this
                            // editor's text box shows it.
                            pusher.MessageTemplate = view.Data.ToString();
                            pusher.NotifyAllPropertiesChanged();
                        }
                    };
                });
            }
            catch (Exception ex)
            {
                ex.Alert();
            }
        }

        /// <summary>
        /// Reads RazorTemplate.txt from the application base directory. A missing file shows a
        /// notice with the full path and returns an empty string, which the menu handler treats as
        /// nothing to insert.
        /// </summary>
        private string GetRazorTemplate()
        {
            string textPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RazorTemplate.txt");
            if (!System.IO.File.Exists(textPath))
            {
                ClientRuntime.MessageService.ShowMessage("提示：没有在路径“{0}”查找到Razor语法说明模板".L10nFormat(textPath));
                return string.Empty;
            }
            // The file is decoded with Encoding.Default, so it has to be saved in the encoding
            // that the system default selects.
            System.Text.Encoding encodingType = System.Text.Encoding.Default;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(textPath, encodingType))
            {
                string text = reader.ReadToEnd();
                reader.Close();
                return text;
            }
        }
    }
}
