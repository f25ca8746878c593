/*
 * The contract for a component's output side: a settable owning item plus a ValueChanged event for
 * listeners.
 */
using System;
using System.Windows;
using CYVIVO.ComponentModel;

namespace CYVIVO.Wpf.Common.Diagram
{
  public interface IComponentOutput
  {
    ComponentItem Item { get; set; }

    event EventHandler<ValueChangedEventArgs> ValueChanged;
  }
}
