using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Defects;

namespace CYVIVO.Wpf.MES.Controls
{
    /// <summary>
    /// 选择不良：Defects 中的不良一行一个勾选（AllowMultiple 为 false 时只能选一个），AllowQty 时每个不良填数量；
    /// 勾选的不良及数量在 SelectedValue
    /// </summary>
    public class DefectControl : UserControl
    {
        private readonly StackPanel _rows = new StackPanel();
        private readonly List<DefectSelection> _selections = new List<DefectSelection>();

        public DefectControl()
        {
            Content = new ScrollViewer { Content = _rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            Loaded += (s, e) => { if (_selections.Count == 0) CreateRows(); };
        }

        /// <summary>可以选多个不良</summary>
        public bool AllowMultiple { get; set; }

        /// <summary>每个不良填数量</summary>
        public bool AllowQty { get; set; }

        /// <summary>可选的不良</summary>
        public List<Defect> Defects { get; } = new List<Defect>();

        /// <summary>勾选的不良及数量</summary>
        public List<DefectSelection> SelectedValue
        {
            get { return _selections.Where(p => p.CheckBox.IsChecked == true).ToList(); }
        }

        private void CreateRows()
        {
            foreach (var defect in Defects)
            {
                var selection = new DefectSelection(defect) { CheckBox = new CheckBox { Content = defect.Code + " " + defect.Description, VerticalAlignment = VerticalAlignment.Center, MinWidth = 200 } };
                selection.CheckBox.Checked += (s, e) =>
                {
                    if (!AllowMultiple) _selections.Where(p => p != selection).ToList().ForEach(p => p.CheckBox.IsChecked = false);
                };
                var row = new DockPanel { Margin = new Thickness(4) };
                if (AllowQty)
                {
                    selection.QtyBox = new TextBox { Text = "1", Width = 80 };
                    DockPanel.SetDock(selection.QtyBox, System.Windows.Controls.Dock.Right);
                    row.Children.Add(selection.QtyBox);
                }
                row.Children.Add(selection.CheckBox);
                _rows.Children.Add(row);
                _selections.Add(selection);
            }
        }
    }

    /// <summary>
    /// 选择的一个不良及其数量（不填数量时为 1）
    /// </summary>
    public class DefectSelection
    {
        public DefectSelection(Defect defect) { Defect = defect; }

        public Defect Defect { get; }

        internal CheckBox CheckBox { get; set; }

        internal TextBox QtyBox { get; set; }

        public int Qty
        {
            get { return QtyBox != null && int.TryParse(QtyBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var qty) ? qty : 1; }
        }
    }

    /// <summary>
    /// 创建选择不良的控件
    /// </summary>
    public static class DefectControlFactory
    {
        public static DefectControl CreateControl()
        {
            return new DefectControl();
        }
    }

    /// <summary>
    /// 输入数量的数字键盘：Value 为输入的数（不是数字时为 0，HasError 为 true）
    /// </summary>
    public class Calculator : NumericKeyboardCtl
    {
        public new decimal Value
        {
            get { return HasError ? 0 : decimal.Parse((string)base.Value, NumberStyles.Number, CultureInfo.CurrentCulture); }
        }
    }
}
