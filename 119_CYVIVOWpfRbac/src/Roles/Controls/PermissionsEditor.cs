/*
 * Property editor that hosts a PermissionsControl named after the edited property's meta. The
 * property binds to the control's Tag rather than its DataContext.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using System.Windows;

namespace CYVIVO.Wpf.Rbac.Roles.Controls
{
    public class PermissionsEditor : PropertyEditor<EditorConfig>
    {
        public const string EditorName = "PermissionsEditor";

        protected override DependencyProperty BindingProperty()
        {
            // The bound value goes to Tag; the control itself reads its role from DataContext.
            return FrameworkElement.TagProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            var element = new PermissionsControl() { Name = this.Meta.Name };
            this.ResetBinding(element);
            this.SetAutomationElement(element);
            return element;
        }
    }
}
