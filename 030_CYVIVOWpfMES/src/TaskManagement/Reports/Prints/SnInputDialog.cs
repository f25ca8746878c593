/*
 * Builds and shows a modal grid for scanning one serial number per unit of each consumed material.
 * The static Show creates an instance, which stores the work order, submit callback and optional
 * label check in fields. BuildRows expands the materials into rows, and the DevExpress table view
 * is wired so that only the Sn cell edits and Enter is intercepted. Each Enter commits the cell,
 * trims and validates the value, then moves to the next empty row. When no empty row is left it
 * submits through the callback, and on success it clears every Sn so scanning can start again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.View;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    /// <summary>
    /// 序列号录入弹窗：按用量(UnitUsage)展开行，Sn 可编辑。
    /// 交互：扫码进序列号 -> 回车校验并跳到下一行空行 -> 最后一行回车提交
    ///       提交成功则清空序列号、光标回首行、弹窗保持以便连续录入。
    /// </summary>
    public class SnInputDialog
    {
        #region 静态入口

        /// <summary>
        /// 显示弹窗。
        /// </summary>
        /// <param name="snMaterials">需序列号录入的消耗项</param>
        public static int Show(List<LoadItemViewModel> snMaterials, double workOrderId, Action<EntityList<SnInputViewModel>> onSubmit, Func<string, string> validateLabel = null)
        {
            // A new instance per call keeps the stored fields of one dialog apart from those of
            // any other.
            var dialog = new SnInputDialog();
            return dialog.ShowDialog(snMaterials, workOrderId, onSubmit, validateLabel);
        }

        #endregion

        private double _workOrderId;
        private EntityList<SnInputViewModel> _snList;
        private GridControl _gridControl;
        private TableView _tableView;
        private Action<EntityList<SnInputViewModel>> _onSubmit;
        private Func<string, string> _validateLabel;

        /// <summary>
        /// 按用量展开行并弹出序列号录入窗体。
        /// onSubmit：提交回调，抛出异常表示失败并保留录入。
        /// </summary>
        private int ShowDialog(List<LoadItemViewModel> snMaterials, double workOrderId, Action<EntityList<SnInputViewModel>> onSubmit, Func<string, string> validateLabel)
        {
            // These fields must be set before the grid events are attached, because the Enter and
            // submit handlers read them later.
            _workOrderId = workOrderId;
            _onSubmit = onSubmit;
            _validateLabel = validateLabel;

            // 1. 按用量(UnitUsage)展开为多行
            _snList = BuildRows(snMaterials, workOrderId);

            // 2. 创建窗体
            ListUITemplate lut = new ListUITemplate(typeof(SnInputViewModel), "ListView");
            ControlResult result = lut.CreateUI();
            ListLogicalView listView = result.MainView as ListLogicalView;
            if (listView == null)
                throw new ValidationException("序列号录入界面创建失败".L10N());

            // Binds the expanded rows as the grid's data; the same list object is what the key
            // handler indexes and what Submit passes to the callback.
            listView.Data = _snList;
            listView.IsReadOnly = ReadOnlyStatus.ReadOnly;

            // 3. 取 DevExpress 网格引用
            _gridControl = listView.Control;
            // If the grid view is not a TableView, no editing restrictions, Enter handling or
            // initial focus are attached, and the dialog still opens.
            _tableView = _gridControl?.View as TableView;
            if (_tableView != null)
            {
                _tableView.ShowGroupPanel = false;                  // 隐藏分组区域
                _tableView.AllowEditing = true;                     // 允许编辑
                _tableView.NavigationStyle = GridViewNavigationStyle.Cell;  // 按单元格导航
                _tableView.ShowingEditor += TableView_ShowingEditor;        // 只允许Sn列编辑
                _tableView.PreviewKeyDown += TableView_PreviewKeyDown;      // 回车拦截
                // Once the grid has loaded, the Sn cell of row 0 is focused so the first scan
                // lands there.
                _gridControl.Loaded += (s, e) => FocusSnCell(0);
            }

            // 4. 弹出窗体为 Dialog 窗口
            return ClientRuntime.Workbench.ShowDialog(result, w =>
            {
                w.Title = "录入序列号（扫码后回车，最后一行回车自动报工；点【确定】后打印标签）".L10N();
                w.Width = 900;
                w.Height = 450;
            });
        }

        /// <summary>按用量(UnitUsage)展开为多行，每个物料占 UnitUsage 行</summary>
        private static EntityList<SnInputViewModel> BuildRows(List<LoadItemViewModel> snMaterials, double workOrderId)
        {
            EntityList<SnInputViewModel> rows = new EntityList<SnInputViewModel>();
            int rowIndex = 0;
            foreach (LoadItemViewModel material in snMaterials)
            {
                // Casting to int drops the fraction. For example, usages of 2.0 and 1.5 give 2
                // rows and 1 row, numbered 1 to 3. A usage of 0.5 becomes 0 and throws. An empty
                // material list gives no rows.
                int usage = (int)material.UnitUsage;
                if (usage <= 0)
                    throw new ValidationException("物料[{0}]用量为0，无法录入序列号".L10nFormat(material.ItemName));

                for (int i = 0; i < usage; i++)
                {
                    rows.Add(new SnInputViewModel
                    {
                        RowIndex = ++rowIndex,
                        ItemCode = material.ItemCode,
                        ItemName = material.ItemName,
                        SpecificationModel = material.ItemSpecificationModel,
                        UnitUsage = material.UnitUsage,
                        ItemId = material.ItemId,
                        WorkOrderId = workOrderId
                    });
                }
            }
            return rows;
        }

        #region 交互逻辑

        /// <summary>
        /// 网格准备编辑单元格前的校验：禁止非 Sn 列进入编辑态
        /// </summary>
        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Cancels the editor for every column except Sn, including when Column is null.
            e.Cancel = e.Column?.FieldName != "Sn";
        }

        /// <summary>
        /// 回车键处理：校验Sn并跳转下一行，最后一行回车则提交。
        /// 在 PreviewKeyDown 中拦截，避免 DevExpress 默认回车行为。
        /// </summary>
        private void TableView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return && e.Key != Key.Return) return;

            int rowHandle = _tableView.FocusedRowHandle;
            // Out-of-range handles, such as negative special handles, fall through to the grid's
            // default key handling.
            if (rowHandle < 0 || rowHandle >= _snList.Count) return;

            e.Handled = true; // 拦截回车，防止 DevExpress 默认换行

            // 将编辑器内容提交到数据源
            _tableView.CommitEditing();

            // The row handle is mapped to its list index, so sorting or filtering the grid does
            // not shift rows.
            int currentRow = _gridControl.GetListIndexByRowHandle(rowHandle);
            SnInputViewModel row = _snList[currentRow];
            string sn = row.Sn?.Trim();

            // A blank scan shows an error and leaves focus on the current row without validating.
            if (string.IsNullOrWhiteSpace(sn))
            {
                ClientRuntime.MessageService.ShowError("请先扫描序列号".L10N());
                return;
            }

            row.Sn = sn; // 回写去除首尾空格后的值

            try
            {
                ValidateSn(sn, currentRow, row.ItemId);
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowError(ex.Message);
                // The row is cleared so that FindNextEmptyRow will offer it again, and the focus
                // returns to it for a rescan.
                row.Sn = string.Empty;      // 清空该行 Sn，留在当前行重扫
                FocusSnCell(rowHandle);
                return;
            }

            // FindNextEmptyRow returns -1 only once every row holds an Sn, so Enter submits only
            // when the grid is fully filled.
            int nextRow = FindNextEmptyRow(currentRow);
            if (nextRow >= 0)
            {
                FocusSnCell(_gridControl.GetRowHandleByListIndex(nextRow));
            }
            else
            {
                Submit();
            }
        }

        /// <summary>
        /// 提交：用量 = 录入数，最后一行回车即自动报工。
        /// </summary>
        private void Submit()
        {
            try
            {
                // If the callback throws, its message is shown and every Sn entry stays in place
                // for another attempt.
                _onSubmit(_snList);   // 序列号录入 + 开工 + 报工由调用方（上料界面）完成
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowError(ex.Message);
                return;
            }

            // After a successful submit all rows are emptied and focus returns to the first row,
            // so the dialog stays open for the next set.
            foreach (var item in _snList)
            {
                item.Sn = string.Empty;
            }
            FocusSnCell(0);
        }

        #region 行导航辅助方法

        /// <summary>
        /// 找 fromRowHandle 之后第一个 Sn 为空的行，找不到返回 -1。
        /// 只找空行，已有 Sn 的行跳过，保证跳过已扫描行。
        /// </summary>
        private int FindNextEmptyRow(int fromRowHandle)
        {
            // Searches forward from the row after the given index, then wraps to the start. For
            // example, with 3 rows where row 0 is empty, row 1 is current and row 2 is filled, the
            // first loop finds nothing and the second returns 0.
            for (int i = fromRowHandle + 1; i < _snList.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(_snList[i].Sn))
                    return i;
            }

            // 循环找完也没有，回到顶部从头找
            for (int i = 0; i <= fromRowHandle && i < _snList.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(_snList[i].Sn))
                    return i;
            }

            return -1; // 全部已录入
        }

        /// <summary>
        /// 让指定行的 Sn 单元格进入编辑态并获得焦点。
        /// </summary>
        private void FocusSnCell(int rowHandle)
        {
            // Range checks use the list count even though the value is used as a row handle.
            if (_tableView == null || rowHandle < 0 || rowHandle >= _snList.Count)
                return;

            GridColumn snColumn = _gridControl.Columns.OfType<GridColumn>().FirstOrDefault(c => c.FieldName == "Sn");
            if (snColumn == null) return;

            // The focus change is queued on the main thread rather than run inside the current
            // event handler.
            ClientRuntime.MainThread.InvokeAsync(() =>
            {
                _tableView.FocusedRowHandle = rowHandle;
                _tableView.FocusedColumn = snColumn;
                _tableView.ShowEditor();
            });
        }

        #endregion

        #endregion

        /// <summary>
        /// 单个序列号合法性校验。
        /// 抛出异常表示校验失败（上层负责捕获并弹框）。
        /// </summary>
        /// <param name="sn">待校验序列号</param>
        /// <param name="currentRowHandle">当前网格行（排除自身重复）</param>
        /// <param name="expectItemId">期望物料ID</param>
        private void ValidateSn(string sn, int currentRowHandle, double expectItemId)
        {
            // ① 本次录入内是否重复
            for (int i = 0; i < _snList.Count; i++)
            {
                // The current row is skipped so a row is not reported as its own duplicate; the
                // reported position is the 1-based index i + 1.
                if (i != currentRowHandle && _snList[i].Sn == sn)
                    throw new ValidationException("序列号[{0}]本次已在第{1}行录入，不能重复".L10nFormat(sn, i + 1));
            }

            // ② 赠送包装体重复校验
            List<string> usedSns = AppRuntime.Service.Resolve<WorkOrderController>().GetUsedGiftPackChildSns(new List<string> { sn });
            if (usedSns.Count > 0)
                throw new ValidationException("序列号[{0}]已被其他产品使用".L10nFormat(sn));

            // ③ 扩展校验钩子
            if (_validateLabel != null)
            {
                // Any non-empty string returned by the hook becomes the validation message; null
                // or empty means the scan passes.
                string result = _validateLabel(sn);
                if (!string.IsNullOrEmpty(result))
                    throw new ValidationException(result);
            }
        }
    }
}
