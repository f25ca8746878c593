/*
 * A WinForms editor with one text box per cron field, each under its own label, and a read-only
 * preview row spanning all columns. Every field edit rebuilds the preview from CronExpress, and
 * SetCron splits an expression back into the fields.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace CYVIVO.Wpf.Schedule.Editor
{
    /// <summary>
    /// 表达式生成器：cron 表达式的各个字段（秒、分、时、日、月、周）分别填写，CronExpress 为它们以空格连接的表达式
    /// （秒为空时为调度使用的五段表达式）
    /// </summary>
    public class UC_QuartzCron : UserControl
    {
        private static readonly string[] FieldNames = { "秒", "分", "时", "日", "月", "周" };
        private readonly TextBox[] _fields;
        private readonly TextBox _preview;

        public UC_QuartzCron()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = FieldNames.Length, RowCount = 4, AutoSize = true };
            _fields = FieldNames.Select((name, i) =>
            {
                table.Controls.Add(new Label { Text = name, AutoSize = true }, i, 0);
                // Seconds starts empty and every other field starts with "*", so a new editor
                // previews "* * * * *".
                var box = new TextBox { Text = i == 0 ? string.Empty : "*", Width = 80 };
                box.TextChanged += (s, e) => _preview.Text = this.CronExpress;
                table.Controls.Add(box, i, 1);
                return box;
            }).ToArray();
            table.Controls.Add(new Label { Text = "表达式", AutoSize = true }, 0, 2);
            _preview = new TextBox { ReadOnly = true, Dock = DockStyle.Fill, Text = this.CronExpress };
            table.Controls.Add(_preview, 0, 3);
            table.SetColumnSpan(_preview, FieldNames.Length);
            this.Controls.Add(table);
        }

        /// <summary>各字段组成的表达式</summary>
        public string CronExpress => string.Join(" ", _fields.Select(f => f.Text.Trim()).Where(t => t.Length > 0));

        /// <summary>把表达式拆到各字段：五段的表达式没有秒</summary>
        public void SetCron(string cron)
        {
            var parts = (cron ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Short expressions are aligned to the right. Five parts give offset 1, so seconds
            // stays blank and the parts fill minute through week. With three parts, the first
            // three fields take their defaults. With more than six parts, only the first six are
            // used.
            var offset = parts.Length < FieldNames.Length ? FieldNames.Length - parts.Length : 0;
            for (int i = 0; i < _fields.Length; i++)
            {
                _fields[i].Text = i >= offset && i - offset < parts.Length ? parts[i - offset] : (i == 0 ? string.Empty : "*");
            }
        }
    }
}
