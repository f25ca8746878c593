/*
 * Defines a two-state serial-port link enum and a display-only editor that draws the value as a
 * small coloured circle. The bound value goes onto Tag. Two one-way bindings with converters turn
 * it into the circle's fill brush and its tooltip text. The circle is wrapped in a transparent
 * grid that stretches over the whole cell, and that grid is what the editor returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Editors
{
    /// <summary>
    /// 设备连接状态枚举（驱动灯泡颜色）
    /// </summary>
    public enum DeviceLinkState
    {
        /// <summary>串口未打开（灰色）</summary>
        [Label("串口未打开")]
        Closed = 0,

        /// <summary>串口已打开（绿色）</summary>
        [Label("串口已打开")]
        Opened = 1
    }

    /// <summary>
    /// 设备连接状态编辑器：以灯泡颜色展示串口是否打开（仅需显示，无需交互）
    /// </summary>
    public class DeviceLinkStateEditor : PropertyEditor<MetaModel.View.EditorConfig>
    {
        public const string EditorName = "DeviceLinkStateEditor";

        /// <summary>灯泡直径</summary>
        private const double LightSize = 14;

        /// <summary>绑定的依赖属性（使用 FrameworkElement.TagProperty）</summary>
        protected override DependencyProperty BindingProperty()
        {
            // Tag is typed as object, so it can carry the enum value, and the converters then
            // adapt it to a brush and to text.
            return FrameworkElement.TagProperty;
        }

        /// <summary>创建可编辑（展示）控件：圆形灯泡 Shape.Fill 绑定至 DeviceLinkState</summary>
        protected override FrameworkElement CreateEditingElement()
        {
            // The circle is 14 by 14 units, left-aligned and vertically centred, with a 1-unit
            // grey outline.
            var light = new Ellipse
            {
                Width = LightSize,
                Height = LightSize,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Stroke = new SolidColorBrush(Color.FromRgb(158, 158, 158)),
                StrokeThickness = 1,
            };

            // 颜色转换（无 Converter 时 TagProperty 绑定到 Shape.Fill 会因类型不兼容而失败）
            var brushBinding = CreateBinding(BindingMode.OneWay);
            brushBinding.Converter = new DeviceLinkStateBrushConverter();
            // Because the binding is one-way, the circle only reflects the state and never writes
            // back to it.
            light.SetBinding(Shape.FillProperty, brushBinding);

            // 设备活性提示，直接展示当前枚举的显示名称
            var tipBinding = CreateBinding(BindingMode.OneWay);
            tipBinding.Converter = new DeviceLinkStateTipConverter();
            light.SetBinding(FrameworkElement.ToolTipProperty, tipBinding);

            RaisePropertyChangeEvents = true;
            // The binding is reset and the automation element is set on the ellipse, not on the
            // outer grid.
            ResetBinding(light);
            SetAutomationElement(light);

            // 铺满整格并填充背景，使整格可点击触发内部 Ellipse 的提示
            var cell = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Background = Brushes.Transparent,
            };
            cell.Children.Add(light);
            // The grid is returned as the editing element, while every binding lives on its child
            // ellipse.
            return cell;
        }
    }
}
