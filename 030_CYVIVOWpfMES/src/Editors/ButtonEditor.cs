/*
 * Property editor that shows a ButtonControl whose Command is bound to the edited property. Its
 * text and initial enabled state come from ButtonEditorConfig, which is a per-editor config with
 * two designer-visible settings.
 */
using CYVIVO.Wpf.Editors;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CYVIVO.Wpf.MES.Editors
{
    public class ButtonEditor : PropertyEditor<ButtonEditorConfig>
    {
        public new const string EditorName = "ButtonEditor";    
        protected override DependencyProperty BindingProperty()
        {
            return ButtonBase.CommandProperty;
        }
        protected override FrameworkElement CreateEditingElement()
        {
            ButtonControl button;
            // The initial IsEnabled comes from the config. The read-only registration below
            // supplies a separate IsEnabled value of false to the base editor.
            button = new ButtonControl() { Name = Meta.Name , Text = Config.Text, IsEnabled = Config.IsEnabled};
            ResetBinding(button);
            SetAutomationElement(button);
            // Runs after the binding and automation setup, so the button is already named and
            // bound when its read-only behaviour is registered.
            AddReadOnlyComponent(button, UIElement.IsEnabledProperty, false);
            return button;
        }
    }



    //下面是自定义属性
    public class ButtonEditorConfig : CYVIVO.MetaModel.View.EditorConfig
    {
        /// <summary>
        /// DisplayName supplies the label shown for this setting when the editor config is edited.
        /// </summary>
        [DisplayName("按钮文本")]
        public string Text { get; set; }
        [DisplayName("是否禁用")]
        public bool IsEnabled { get; set; }

    }
}
