using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CYVIVO.Wpf.MES.Controls
{
    /// <summary>
    /// 数字键盘：触屏上输入数量，Value 为输入的文本，不是数字时 HasError 为 true
    /// </summary>
    public class NumericKeyboardCtl : UserControl
    {
        private readonly TextBox _text = new TextBox { FontSize = 24, Margin = new Thickness(4) };

        public NumericKeyboardCtl()
        {
            var keys = new UniformGrid { Columns = 3 };
            foreach (var key in new[] { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", "←" })
            {
                var button = new Button { Content = key, FontSize = 24, Margin = new Thickness(4) };
                button.Click += (s, e) =>
                {
                    if (key == "←")
                    {
                        if (_text.Text.Length > 0) _text.Text = _text.Text.Substring(0, _text.Text.Length - 1);
                    }
                    else _text.Text += key;
                };
                keys.Children.Add(button);
            }
            var panel = new DockPanel();
            DockPanel.SetDock(_text, System.Windows.Controls.Dock.Top);
            panel.Children.Add(_text);
            panel.Children.Add(keys);
            Content = panel;
        }

        /// <summary>输入的值</summary>
        public object Value
        {
            get { return _text.Text; }
            set { _text.Text = Convert.ToString(value, CultureInfo.CurrentCulture); }
        }

        /// <summary>输入的不是数字</summary>
        public bool HasError
        {
            get { return !decimal.TryParse(_text.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out _); }
        }
    }
}
