/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Defects;

namespace CYVIVO.Wpf.MES.Controls
{
  /// <summary>
  /// DataEntitySelectorControl.xaml 的交互逻辑
  /// </summary>
  public partial class DataEntitySelectorControl : UserControl
  {
    public DataEntitySelectorControl()
    {
      // Builds the XAML content; named elements stay null until this call runs.
      InitializeComponent();
    }
  }
}
