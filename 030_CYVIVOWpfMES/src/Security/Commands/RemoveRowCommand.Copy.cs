/*
 * List-view command that deletes the selected rows of a DevExpress TableView, working from the
 * last selected row backwards, refusing rows of scanned WOSecurity records, and raising a static
 * event once a non-empty selection has been handled.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Grid;
using CYVIVO.Wpf.Command;
using CYVIVO.MES.WOSecuritys;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    [Command(ImageName = "DeleteEntity", Label = "删除行", ToolTip = "删除行", GroupType = GroupType.CrudImform)]
    public class RemoveRowCommand : ListViewCommand
    {
        /// <summary>
        /// Static, so subscribers hear removals from every instance of this command.
        /// </summary>
        public static event EventHandler OnRowRemoved;

        public override void Execute(ListLogicalView view)
        {
            var control = view.Control;
            var tableView = control.View as TableView;
            // With any other kind of grid view the command does nothing.
            if (tableView != null)
            {
                var rows = tableView.GetSelectedRows();
                if (rows.Count > 0)
                {
                    // 从后往前删除，避免索引变化问题
                    for (int i = rows.Count - 1; i >= 0; i--)
                    {
                        var wOSecurity = rows[i].Row as WOSecurity;
                        if(wOSecurity != null)
                        {
                            // A scanned row stops the loop: rows after it in the selection are
                            // already deleted and stay deleted, it and the rows before it are
                            // kept, and OnRowRemoved still fires.
                            if (wOSecurity.HostCodeStr.IsNotEmpty())
                            {
                                MessageBox.Show("不能删除已扫描的行。", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                                break;
                            
                            }
                        }
                        // Rows that are not WOSecurity are deleted without the scanned check.
                        int rowHandle = rows[i].RowHandle;
                        tableView.DeleteRow(rowHandle);
                    }
                    
                    // 触发行删除事件，通知WIP容量已释放
                    OnRowRemoved?.Invoke(view.Control, EventArgs.Empty);
                }
                else
                {
                    MessageBox.Show("请先选择要删除的行。", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }
    }
}
