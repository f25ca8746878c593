/*
 * The contract for editors that report which dependency property a binding should target.
 */
using System.Windows;

namespace CYVIVO.Wpf.Common.Diagram
{
  public interface IBindingPropertyEditor
  {
    DependencyProperty GetBindingProperty();
  }
}
