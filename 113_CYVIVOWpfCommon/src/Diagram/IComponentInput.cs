/*
 * The contract for a component's input side, which holds a settable reference to its
 * ComponentItem.
 */
using System.Windows;

namespace CYVIVO.Wpf.Common.Diagram
{
  public interface IComponentInput
  {
    ComponentItem Item { get; set; }

  }
}
