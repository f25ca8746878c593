/*
 * Shows a BatchBarcodeControl as the property editor. The edited property is bound to the
 * control's ViewModel dependency property, and the control takes its name from the property
 * metadata before binding and automation setup.
 */
using System.Windows;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.Editors
{
    public class BatchBarcodeEditor : PropertyEditor<BaseEditorConfig>
    {
        public const string EditorName = "BatchBarcodeEditor";
        protected override DependencyProperty BindingProperty()
        {
            return BatchBarcodeControl.ViewModelProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            var element = new BatchBarcodeControl();

            element.Name = Meta.Name;

            ResetBinding(element);
            SetAutomationElement(element);
            return element;
        }
    }
}
