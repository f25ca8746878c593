/*
 * Base class for list exports. Execute asks the user for a file name using Filter, passes the
 * grid's view, the chosen filter index and the path to the abstract Export, then reports the path.
 */
using System;
using DevExpress.Xpf.Grid;
using CYVIVO.MetaModel.View;
using Microsoft.Win32;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 导出的基类：让用户选择要写的文件（<see cref="Filter"/> 中的类型），再由 <see cref="Export"/> 写出列表视图的表格
    /// </summary>
    public abstract class ExportBaseCommand : ListViewCommand
    {
        /// <summary>保存对话框的文件类型</summary>
        protected virtual string Filter => "Excel (*.xlsx)|*.xlsx";

        public override void Execute(ListLogicalView view)
        {
            var dialog = new SaveFileDialog { Filter = this.Filter, FileName = this.Label.L10N() };
            // A cancelled dialog exports nothing and shows no message.
            if (dialog.ShowDialog() != true) return;
            // FilterIndex is 1-based; with the default single-entry filter it is 1.
            this.Export(view.Control.View, dialog.FilterIndex, dialog.FileName);
            ClientRuntime.MessageService.ShowInstantMessage("已导出到 {0}".L10nFormat(dialog.FileName));
        }

        /// <summary>把表格写到文件（filterIndex：所选的文件类型，从 1 起）</summary>
        public abstract void Export(DataViewBase view, int filterIndex, string fileName);
    }
}
