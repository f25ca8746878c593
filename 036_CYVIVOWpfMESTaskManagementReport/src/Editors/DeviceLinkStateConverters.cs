/*
 * Two one-way WPF converters turn a DeviceLinkState into display values. One gives the status
 * brush and the other gives the localized tooltip. Opened gives green and the "port open" text.
 * Any other state gives red and the hint to check the port settings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Editors
{
  public class DeviceLinkStateBrushConverter : IValueConverter
  {
    /// <summary>
    /// Both brushes are static and shared by every binding that uses this converter.
    /// </summary>
    private static readonly SolidColorBrush Red  = new SolidColorBrush(Color.FromRgb(229, 57, 53));
    private static readonly SolidColorBrush Green = new SolidColorBrush(Color.FromRgb(67, 160, 71));

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null value, or one that is not a DeviceLinkState, is shown as red, the same as a closed
      // link.
      if (!(value is DeviceLinkState s)) return Red;
      return s == DeviceLinkState.Opened ? Green : Red;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Both converters throw in ConvertBack, so their bindings must be one-way.
      throw new NotSupportedException();
    }
  }

  public class DeviceLinkStateTipConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A non-state value returns null, which leaves the element with no tooltip.
      if (!(value is DeviceLinkState s)) return null;
      return s == DeviceLinkState.Opened
          ? "检测仪器串口已打开".L10N()
          : "检测仪器串口未打开，请检查本组的串口参数是否正确、串口是否被其它程序占用".L10N();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
