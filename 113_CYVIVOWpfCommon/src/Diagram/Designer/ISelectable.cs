/*
 * The contract for diagram items whose selected state can be read and set.
 */
using System.ComponentModel;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
  public interface ISelectable
  {
    bool IsSelected { get; set; }
  }
}
