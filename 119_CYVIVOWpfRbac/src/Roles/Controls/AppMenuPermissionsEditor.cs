/*
 * Property editor that hosts an AppMenuPermissionControl named after the property's meta name and
 * binds the property through FrameworkElement.TagProperty instead of a value property.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using System.Windows;

namespace CYVIVO.Wpf.Rbac.Roles.Controls
{
    public class AppMenuPermissionsEditor : PropertyEditor<EditorConfig>
    {
        public const string EditorName = "AppMenuPermissionsEditor";

        protected override DependencyProperty BindingProperty()
        {
            return FrameworkElement.TagProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            var editor = new AppMenuPermissionControl() { Name = this.Meta.Name };

            this.ResetBinding(editor);
            this.SetAutomationElement(editor);
            return editor;
        }
    }
}
