/*
 * Collects one serial number per unit of material usage for a work order. BuildRows expands each
 * material into as many grid rows as its usage, and ShowDialog binds those rows to a generated
 * list view and opens it modally. From then on, Enter in the SN cell drives validation and
 * navigation. Each scanned value is checked against its item label, and focus then moves to the
 * next empty row. When no empty row remains, the whole list goes to the caller's callback; on
 * success the SNs are cleared so the same rows serve the next report.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MetaModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    /// <summary>
    /// 序列号录入对话框：按用量实例化表格行，支持逐行扫码
    /// 用法：SnInputDialog.Show(snMaterials, workOrderId, onSubmit)
    /// </summary>
    public class SnInputDialog
    {
        /// <summary>
        /// Compared by exact equality with each label's WorkOrderId in ValidateSn.
        /// </summary>
        private double _workOrderId;
        /// <summary>
        /// Built once per dialog; the grid, ValidateSn, FindNextEmptyRow and the submit callback
        /// all work on this same list instance, and Submit clears its Sn values instead of
        /// rebuilding it.
        /// </summary>
        private EntityList<SnInputViewModel> _snList;
        private GridControl _gridControl;
        /// <summary>
        /// Stays null when the grid's view is not a TableView, in which case no key or editor
        /// handlers are attached and FocusSnCell does nothing.
        /// </summary>
        private TableView _tableView;
        /// <summary>
        /// Called with the full row list only once every row has a non-blank SN; if it throws, the
        /// message is shown and the entered SNs are kept.
        /// </summary>
        private Action<EntityList<SnInputViewModel>> _onSubmit;

        /// <summary>
        /// 显示序列号录入对话框
        /// </summary>
        /// <param name="snMaterials">需要录入序列号的物料集合（含用量信息）</param>
        /// <param name="workOrderId">当前工单ID（用于标签校验）</param>
        /// <param name="onSubmit">录入完成后回调</param>
        public static void Show(
            List<LoadItemViewModel> snMaterials,
            double workOrderId,
            Action<EntityList<SnInputViewModel>> onSubmit)
        {
            // Each call gets a fresh instance, so the fields hold the state of one dialog only.
            new SnInputDialog().ShowDialog(snMaterials, workOrderId, onSubmit);
        }

        private void ShowDialog(
            List<LoadItemViewModel> snMaterials,
            double workOrderId,
            Action<EntityList<SnInputViewModel>> onSubmit)
        {
            // These fields must be set before the view exists, because the grid handlers read them
            // as soon as the dialog is shown.
            _workOrderId = workOrderId;
            _onSubmit = onSubmit;
            _snList = BuildRows(snMaterials, workOrderId);

            // 通过UITemplate创建视图
            var uiTemplate = new ListUITemplate(typeof(SnInputViewModel), "ListView", null);
            var result = uiTemplate.CreateUI();
            // The template's main view must be a ListLogicalView; anything else aborts with a
            // ValidationException before a dialog is shown.
            var listView = result.MainView as ListLogicalView;
            if (listView == null)
                throw new ValidationException("序列号录入界面创建失败".L10N());

            listView.Data = _snList;
            listView.IsReadOnly = ReadOnlyStatus.NotSet;
            _gridControl = listView.Control;

            _tableView = _gridControl?.View as TableView;
            if (_tableView != null)
            {
                _tableView.ShowGroupPanel = false;
                _tableView.AllowEditing = true;
                // Cell navigation puts focus on single cells, so the Enter handler sees the SN
                // cell rather than a whole row.
                _tableView.NavigationStyle = GridViewNavigationStyle.Cell;

                // SN列允许编辑，其余列设为只读
                _tableView.ShowingEditor += TableView_ShowingEditor;
                // PreviewKeyDown lets Enter be intercepted before the grid applies its own Enter
                // handling.
                _tableView.PreviewKeyDown += TableView_PreviewKeyDown;

                // 定位第一行的SN编辑框
                _gridControl.Loaded += (s, e) => FocusSnCell(0);
            }

            // The dialog is 900 by 450 and its title tells the operator that Enter on the last row
            // reports automatically.
            ClientRuntime.Workbench.ShowDialog(
                result,
                w =>
                {
                    w.Title = "录入序列号（扫码后回车，最后一行回车自动报工）".L10N();
                    w.Width = 900;
                    w.Height = 450;
                }
            );
        }

        /// <summary>
        /// 根据物料用量实例化行（用量为2则生成2行）
        /// </summary>
        private static EntityList<SnInputViewModel> BuildRows(
            List<LoadItemViewModel> snMaterials,
            double workOrderId)
        {
            var list = new EntityList<SnInputViewModel>();
            var rowIndex = 0;
            foreach (var item in snMaterials)
            {
                // The cast truncates, so a usage of 2.7 gives 2 rows, while 0.5 becomes 0 and
                // rejects the whole dialog before it opens; negative usage is rejected too.
                var unitUsage = (int)item.UnitUsage;
                if (unitUsage <= 0)
                    throw new ValidationException("物料[{0}]用量为0，无法录入序列号".L10nFormat(item.ItemName));

                for (var i = 0; i < unitUsage; i++)
                {
                    // RowIndex runs 1-based across all materials, so material A with usage 2 and B
                    // with usage 1 give rows 1, 2 and 3; each row keeps the material's full
                    // UnitUsage, not 1.
                    list.Add(new SnInputViewModel
                    {
                        RowIndex = ++rowIndex,
                        ItemCode = item.ItemCode,
                        ItemName = item.ItemName,
                        SpecificationModel = item.ItemSpecificationModel,
                        UnitUsage = item.UnitUsage,
                        ItemId = item.ItemId,
                        WorkOrderId = workOrderId
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// 除SN列外其他列均不可编辑
        /// </summary>
        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Cancel is true for every column other than the one bound to "Sn", and also when no
            // column is given.
            e.Cancel = e.Column?.FieldName != "Sn";
        }

        /// <summary>
        /// 回车处理：
        /// 1. 当前行SN不为空 → 校验物料标签 → 通过则进入下一个空行
        /// 2. 当前行SN为空 → 提示"请先扫描序列号"
        /// 3. 全部行填满后回车 → 自动触发提交并清空序列号准备下一次录入
        /// </summary>
        private void TableView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return is handled; every other key reaches the grid unchanged.
            if (e.Key != Key.Return) return;

            var rowHandle = _tableView.FocusedRowHandle;
            // Negative or out-of-range handles are ignored, and Enter is then not marked handled.
            if (rowHandle < 0 || rowHandle >= _snList.Count) return;

            e.Handled = true; // 阻止默认 Enter 行为

            // 先提交当前编辑中的值
            _tableView.CommitEditing();

            // The row handle is mapped to its list index, so sorting or filtering the grid does
            // not shift rows.
            var listIndex = _gridControl.GetListIndexByRowHandle(rowHandle);
            // The list index, not the row handle, addresses _snList.
            var currentRow = _snList[listIndex];

            // 空值校验
            if (string.IsNullOrWhiteSpace(currentRow.Sn?.Trim()))
            {
                // Whitespace-only input counts as empty; the row's Sn is left as typed and focus
                // stays put.
                ClientRuntime.MessageService.ShowError("请先扫描序列号".L10N());
                return;
            }

            // The trimmed value is written back, so the duplicate check and the submitted list see
            // trimmed serials.
            currentRow.Sn = currentRow.Sn.Trim();

            // 校验物料标签是否允许录入（必须属于当前工单且物料匹配）
            try
            {
                ValidateSn(currentRow.Sn, listIndex, currentRow.ItemId);
            }
            catch (Exception ex)
            {
                // Any exception from validation, including a failed label lookup, is shown; the SN
                // is cleared and focus returns to the same row for a rescan.
                ClientRuntime.MessageService.ShowError(ex.Message);
                currentRow.Sn = string.Empty;
                FocusSnCell(rowHandle);
                return;
            }

            // 判断是否需要跳到下一个空行
            var nextEmptyRow = FindNextEmptyRow(listIndex);

            // FindNextEmptyRow returns a list index, which is mapped back to a row handle before
            // focusing.
            if (nextEmptyRow >= 0)
            {
                // 还有空行 → 定位到下一个空行
                FocusSnCell(_gridControl.GetRowHandleByListIndex(nextEmptyRow));
            }
            else
            {
                // 所有行已填满 → 回车触发自动提交
                Submit();
            }
        }

        /// <summary>
        /// 提交并清空表格内容以便下一次报工录入
        /// </summary>
        private void Submit()
        {
            try
            {
                // The callback receives the live row list; if it throws, the clear below is
                // skipped so the operator can retry with Enter.
                _onSubmit(_snList);
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowError(ex.Message);
                return;
            }

            // 提交成功 → 清空每行SN并聚焦第一行，准备下一次报工
            foreach (var row in _snList)
                row.Sn = string.Empty;

            // FocusSnCell takes a row handle, so 0 is the first displayed row.
            FocusSnCell(0);
        }

        /// <summary>
        /// 查找下一个SN为空的行（从当前行之后开始），无则回到开头查找
        /// </summary>
        private int FindNextEmptyRow(int fromRowHandle)
        {
            // Searches after the current index, then wraps; with 4 rows, current index 1, rows 2
            // and 3 filled and row 0 empty, the second loop returns 0.
            for (var i = fromRowHandle + 1; i < _snList.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(_snList[i].Sn))
                    return i;
            }

            // 从开头重新扫描，处理中间行为空的情况
            for (var i = 0; i <= fromRowHandle && i < _snList.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(_snList[i].Sn))
                    return i;
            }

            // -1 means every row has a non-blank SN, which makes the Enter handler submit.
            return -1;
        }

        /// <summary>
        /// 将指定行的SN编辑器置为焦点
        /// </summary>
        private void FocusSnCell(int rowHandle)
        {
            // The handle is range-checked against the list size, and nothing happens when the grid
            // has no TableView or no "Sn" column.
            if (_tableView == null || rowHandle < 0 || rowHandle >= _snList.Count) return;

            var snColumn = _gridControl.Columns.FirstOrDefault(c => c.FieldName == "Sn");
            if (snColumn == null) return;

            // InvokeAsync defers the focus change until the current key or Loaded event has
            // finished, then opens the in-place editor so the next scan lands in the SN cell.
            ClientRuntime.MainThread.InvokeAsync(() =>
            {
                _tableView.FocusedRowHandle = rowHandle;
                _tableView.FocusedColumn = snColumn;
                _tableView.ShowEditor();
            });
        }

        /// <summary>
        /// 校验序列号对应的物料标签是否允许该行录入
        /// </summary>
        private void ValidateSn(string sn, int currentRowHandle, double expectItemId)
        {
            // 根据序列号查询物料标签
            var label = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabel(sn);

            // Checks run in order (label exists, same work order, same item, at least 1 remaining,
            // no duplicate), and the first failure throws, its message being shown by the Enter
            // handler.
            if (label == null)
                throw new ValidationException("序列号[{0}]对应的物料标签不存在".L10nFormat(sn));

            // 校验物料标签是否属于当前工单
            if (label.WorkOrderId != _workOrderId)
                throw new ValidationException("序列号[{0}]不属于当前工单".L10nFormat(sn));

            // 校验物料标签物料是否与当前行匹配
            if (label.ItemId != expectItemId)
                throw new ValidationException("序列号[{0}]与当前行物料不匹配".L10nFormat(sn));

            // 校验物料标签剩余数量是否足够
            if (label.RemainQty < 1m)
                throw new ValidationException("序列号[{0}]剩余数量不足".L10nFormat(sn));

            // 校验是否与其他行重复
            for (var i = 0; i < _snList.Count; i++)
            {
                // An exact string match with any other row is rejected; the reported row number is
                // i + 1, matching the 1-based RowIndex.
                if (i != currentRowHandle && _snList[i].Sn == sn)
                    throw new ValidationException("序列号[{0}]本次已在第{1}行录入，不能重复".L10nFormat(sn, i + 1));
            }
        }
    }
}
