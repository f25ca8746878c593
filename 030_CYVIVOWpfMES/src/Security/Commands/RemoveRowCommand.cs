/*
 * Deletes the selected rows of a table-view grid, starting from the last row. It refuses rows
 * whose host code is already filled and then raises a static event so listeners can react.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Grid;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Controls;
using WIP.Resources;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    [CommandAttribute(ImageName = "DeleteEntity", Label = "删除行", ToolTip = "删除行", GroupType = CommandGroupType.AuxiliaryOperation)]
    public class RemoveRowCommand : ListViewCommand
    {
        /// <summary>
        /// Static, so subscribers hear removals from every instance. It is raised even when
        /// deletion stops early.
        /// </summary>
        public static event EventHandler OnRowRemoved;

        public override void Execute(ListLogicalView view)
        {
            var ctrl = view.Control;

            // 检查是否为TableView类型
            if (ctrl.View is TableView tableView)
            {
                // 获取选中的行
                var selectedRows = tableView.GetSelectedRows();

                if (selectedRows.Count > 0)
                {
                    // 从最后一行开始删除，避免索引偏移问题
                    for (int i = selectedRows.Count - 1; i >= 0; i--)
                    {
                        // Rows that are not WOSecurity entities skip the scan check and are
                        // deleted.
                        var securityEntity = selectedRows[i].Row as CYVIVO.MES.WOSecuritys.WOSecurity;
                        if (securityEntity != null)
                        {
                            // 检查HostCodeStr属性是否不为空
                            if (!string.IsNullOrEmpty(securityEntity.HostCodeStr))
                            {
                                // 遇到已扫描的行时提示并停止删除
                                MessageBox.Show("不能删除已扫描的行。", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                // Stopping keeps the rows already deleted, which are later in the
                                // selection, and leaves this row and all earlier ones. With three
                                // rows selected and the second one scanned, only the third is
                                // removed.
                                break;
                            }
                        }
                        int handle = selectedRows[i].RowHandle;
                        tableView.DeleteRow(handle);
                    }

                    // 触发事件通知相关方进行其他处理
                    OnRowRemoved?.Invoke(view.Control, EventArgs.Empty);
                }
                else
                {
                    // 提示用户先选择要删除的行
                    MessageBox.Show("请先选择要删除的行。", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }
    }
}
