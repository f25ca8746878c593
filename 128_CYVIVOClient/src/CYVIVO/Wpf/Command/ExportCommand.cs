/*
 * Exports a list view as CSV. The columns are the view's properties shown in lists, and each row's
 * values are read by reflection along the property path. Each field is quoted, and the file is
 * written as UTF-8 with a byte-order mark.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using Microsoft.Win32;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 导出：把列表视图的数据（列为列表中显示的属性）写到用户选择的 CSV 文件（UTF-8，Excel 可以打开）
    /// </summary>
    [Command(ImageName = "Export", Label = "导出", ToolTip = "导出列表数据", GroupType = CommandGroupType.Normal)]
    public class ExportCommand : ListViewCommand
    {
        /// <summary>
        /// Disabled while the view has no data or an empty list.
        /// </summary>
        public override bool CanExecute(ListLogicalView view) => view.Data != null && view.Data.Count > 0;

        public override void Execute(ListLogicalView view)
        {
            var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = view.Title.L10N() + ".csv" };
            if (dialog.ShowDialog() != true) return;
            // Columns keep the order of the view metadata.
            var columns = view.Meta.WPFProperties.Where(p => p.IsShowIn(ShowInWhere.List)).ToList();
            var text = new StringBuilder();
            text.AppendLine(string.Join(",", columns.Select(c => Quote(c.Label.L10N()))));
            foreach (var entity in view.Data.OfType<Entity>())
                text.AppendLine(string.Join(",", columns.Select(c => Quote(Convert.ToString(GetValue(entity, c.XPath ?? c.Name))))));
            // UTF8Encoding(true) writes a byte-order mark, so Excel detects UTF-8.
            File.WriteAllText(dialog.FileName, text.ToString(), new UTF8Encoding(true));
            ClientRuntime.MessageService.ShowInstantMessage("已导出 {0} 条数据".L10nFormat(view.Data.Count));
        }

        /// <summary>按属性路径（如 Item.Code）取值</summary>
        private static object GetValue(object target, string path)
        {
            // For "Item.Code", Item is read first and then Code on its value. A missing property
            // or a null partway along yields null.
            foreach (var name in path.Split('.'))
            {
                if (target == null) return null;
                target = target.GetType().GetProperty(name)?.GetValue(target);
            }
            return target;
        }

        /// <summary>
        /// Every field is wrapped in quotes and inner quotes are doubled: He said "hi" becomes "He
        /// said ""hi""".
        /// </summary>
        private static string Quote(string value) => "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";
    }
}
