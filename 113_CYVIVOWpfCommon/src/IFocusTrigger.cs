/*
 * The contract for objects that raise a Focused event that listeners can subscribe to.
 */
using System;

namespace CYVIVO.Wpf.Common
{
  public interface IFocusTrigger
  {
    event EventHandler Focused;
  }
}
