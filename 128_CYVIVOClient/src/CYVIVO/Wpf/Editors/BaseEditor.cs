/*
 * Base for editors built from DevExpress edit settings. A subclass supplies the settings,
 * CreateEditor makes the control, and the property binding is attached to BaseEdit.EditValue.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 由编辑设置生成控件的编辑器：CreateEditSettingsCore 给出设置，设置创建为它登记的编辑控件并把选项赋给它，
    /// 控件的 EditValue 绑定到属性
    /// </summary>
    public abstract class BaseEditor<TConfig> : PropertyEditor<TConfig> where TConfig : EditorConfig, new()
    {
        protected abstract BaseEditSettings CreateEditSettingsCore();

        protected override DependencyProperty BindingProperty() => BaseEdit.EditValueProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // The cast expects the settings to create a FrameworkElement.
            var edit = (FrameworkElement)this.CreateEditSettingsCore().CreateEditor();
            // The binding is reset only after the new control exists, so it targets this control.
            this.ResetBinding(edit);
            this.SetAutomationElement(edit);
            return edit;
        }
    }
}
