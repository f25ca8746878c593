/*
 * Builds a button editor for a metadata-driven form and runs a click action taken from the bound
 * data. CreateEditingElement names the ButtonControl after the edited member and sets its text and
 * enabled state from ButtonEditorConfig. It then binds the button's Command and registers
 * read-only handling. On click, the control reads the DataContext property whose name matches its
 * own and invokes it if it holds an OnClickHandler.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CYVIVO.Wpf.Editors;
using System;

namespace CYVIVO.Wpf.MES.Editors
{
    public class ButtonEditor : PropertyEditor<ButtonEditorConfig>
    {
        public const string EditorName = "ButtonEditor";

        protected override DependencyProperty BindingProperty()
        {
            // The editor binds to the button's Command, not to a value property.
            return ButtonBase.CommandProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            var buttonControl = new ButtonControl
            {
                Name = this.Meta.Name,
                Text = this.Config.Text,
                IsEnabled = this.Config.IsEnabled
            };

            this.ResetBinding(buttonControl);
            this.SetAutomationElement(buttonControl);
            this.AddReadOnlyComponent(buttonControl, UIElement.IsEnabledProperty, false);

            return buttonControl;
        }
    }

    public class ButtonEditorConfig : CYVIVO.MetaModel.View.EditorConfig
    {
        [DisplayName("按钮文本")]
        public string Text { get; set; }

        [DisplayName("是否禁用")]
        public bool IsEnabled { get; set; }
    }

    public class ButtonControl : Button
    {
        public string Text
        {
            get => this.Content as string;
            // Text is localized through L10N before it becomes Content, and the getter yields null
            // when Content is not a string.
            set => this.Content = value?.L10N();
        }

        public ButtonControl()
        {
            this.Padding = new Thickness(12, 6, 12, 6);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.Text = this.Text;
            this.Click += OnClick;
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            var dataContext = this.DataContext;
            if (dataContext != null)
            {
                // The DataContext type is expected to expose a public property named exactly like
                // this control, which is the edited member's name.
                var property = dataContext.GetType().GetProperty(this.Name);
                var value = property.GetValue(dataContext);
                // Any other value, including null, is ignored.
                if (value is OnClickHandler onClickHandler)
                {
                    onClickHandler.Invoke();
                }
            }
        }
    }
}
