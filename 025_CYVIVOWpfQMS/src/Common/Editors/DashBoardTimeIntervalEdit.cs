/*
 * A WPF user control that edits a TimeInterval with a text box for the number and a combo box for
 * the unit. On Loaded it reads the DataContext property named by
 * PropertyEditorBinder.GetPropertyName and shows it, or 1 hour when there is none. It then
 * attaches change handlers that write a new TimeInterval back through reflection.
 */
using System.Globalization;
using System.Windows.Controls;
using CYVIVO.Wpf.Common.Diagram;

namespace CYVIVO.Wpf.QMS.Common.Editors
{
    /// <summary>
    /// 看板组件属性面板里的时间间隔编辑器：数值和单位，编辑面板对象（DataContext）上名为 PropertyEditorBinder.PropertyName
    /// 的 TimeInterval 属性。
    /// </summary>
    public class DashBoardTimeIntervalEdit : UserControl
    {
        private readonly TextBox _value = new TextBox { MinWidth = 50 };
        private readonly ComboBox _part = new ComboBox { ItemsSource = new[] { TimePart.Hours, TimePart.Minutes, TimePart.Seconds, TimePart.Days } };

        public DashBoardTimeIntervalEdit()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_value);
            panel.Children.Add(_part);
            Content = panel;
            Loaded += (s, e) =>
            {
                var property = DataContext?.GetType().GetProperty(PropertyEditorBinder.GetPropertyName(this));
                var interval = property?.GetValue(DataContext) as TimeInterval ?? new TimeInterval { TimePart = TimePart.Hours, TimeValue = 1 };
                _value.Text = interval.TimeValue.ToString(CultureInfo.InvariantCulture);
                _part.SelectedItem = interval.TimePart;
                _value.TextChanged += (o, a) =>
                {
                    // The text is parsed with the invariant culture, so the decimal separator is a
                    // dot. Text that fails to parse, such as "1,5", or a value of zero or less
                    // writes nothing.
                    if (double.TryParse(_value.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) && value > 0)
                        Write(property, new TimeInterval { TimePart = interval.TimePart, TimeValue = interval.TimeValue = value });
                };
                _part.SelectionChanged += (o, a) =>
                {
                    // The local interval keeps the last accepted number and unit, so a unit change
                    // reuses the last valid number, not invalid text still in the box.
                    if (_part.SelectedItem is TimePart part)
                        Write(property, new TimeInterval { TimePart = interval.TimePart = part, TimeValue = interval.TimeValue });
                };
            };
        }

        private void Write(System.Reflection.PropertyInfo property, TimeInterval interval)
        {
            if (property != null && property.CanWrite) property.SetValue(DataContext, interval);
        }
    }
}
