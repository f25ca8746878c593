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
  /// <summary>
  /// Shows the link state as a coloured dot. The host property is Tag, so the editor only displays
  /// the value.
  /// </summary>
  public class DeviceLinkStateEditor : PropertyEditor<EditorConfig>
  {
    public const string EditorName = "DeviceLinkStateEditor";

    private const double LightSize = 14;

    // 宿主属性 

    protected override DependencyProperty BindingProperty()
        => FrameworkElement.TagProperty;

    // 构建 UI

    protected override FrameworkElement CreateEditingElement()
    {
      var rect = new Ellipse
      {
        Width = LightSize,
        Height = LightSize,
        HorizontalAlignment = HorizontalAlignment.Left,
        VerticalAlignment = VerticalAlignment.Center,
        Stroke = new SolidColorBrush(Color.FromRgb(158, 158, 158)),
        StrokeThickness = 1
      };
      // Fill and ToolTip are bound one way to the same value, each through its own converter.
      var b = CreateBinding(BindingMode.OneWay);
      b.Converter = new DeviceLinkStateBrushConverter();
      rect.SetBinding(Shape.FillProperty, b);

      var b2 = CreateBinding(BindingMode.OneWay);
      b2.Converter = new DeviceLinkStateTipConverter();
      rect.SetBinding(FrameworkElement.ToolTipProperty, b2);

      RaisePropertyChangeEvents = true;
      ResetBinding(rect);
      SetAutomationElement(rect);

      // The transparent background makes the whole cell hit-testable, not just the 14-pixel dot.
      var root = new Grid
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
        Background = Brushes.Transparent
      };
      root.Children.Add(rect);
      return root;
    }
  }

  public class DeviceLinkStateBrushConverter : IValueConverter
  {
    private static readonly SolidColorBrush Red  = new SolidColorBrush(Color.FromRgb(229, 57, 53));
    private static readonly SolidColorBrush Green = new SolidColorBrush(Color.FromRgb(67, 160, 71));

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Any value that is not a DeviceLinkState, including null, shows red. Only Opened shows
      // green.
      if (!(value is DeviceLinkState s)) return Red;
      return s == DeviceLinkState.Opened ? Green : Red;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Both bindings are OneWay, so this is never reached.
      throw new NotSupportedException();
    }
  }

  public class DeviceLinkStateTipConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A non-DeviceLinkState value gets no tooltip, though the light still shows red.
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
