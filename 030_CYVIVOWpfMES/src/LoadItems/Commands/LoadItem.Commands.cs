/*
 * List-view toolbar commands for the load-item screen. Each command finds the related view
 * "mainView" and acts only when that view's current item implements ILoadableItem. The refresh
 * commands call one refresh method on that item. Reload and the two unload commands call
 * LoadItemController, then refresh both the load and unload lists. The unload commands collect
 * input in a dialog and do their work inside its Closing handler, so invalid input or a failed
 * call can keep the dialog open.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.MES.LoadItems;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common.Editors;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.MES;
using CYVIVO.Wpf.MES.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.LoadItems.Commands
{
    [CommandAttribute(ImageName = "Refresh", GroupType = BarItemGroupType.依赖命令, Label = "刷新", ToolTip = "刷新列表")]
    public class RefreshLoadItemCommand : Wpf.Command.ListViewCommand
    {
        /// <summary>
        /// The null-conditional check means a missing "mainView" relation disables the command
        /// instead of throwing.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var logicalView = view.Relations.Find("mainView");

            return logicalView?.Current is ILoadableItem;
        }

        public override void Execute(ListLogicalView view)
        {
            // Relies on CanExecute having passed, because the Find result is used without a null
            // check.
            var item = view.Relations.Find("mainView").Current.CastTo<ILoadableItem>();
            item.RefreshLoadItem();
        }
    }
    [CommandAttribute(ImageName = "Refresh", GroupType = BarItemGroupType.检索, Label = "刷新", ToolTip = "刷新列表")]
    public class RefreshMoveItemCommand : Wpf.Command.ListViewCommand
    {
        /// <summary>
        /// Uses the same guard as RefreshLoadItemCommand; only the refresh method called differs.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var logicalView = view.Relations.Find("mainView");

            return logicalView?.Current is ILoadableItem;
        }

        public override void Execute(ListLogicalView view)
        {
            var item = view.Relations.Find("mainView").Current.CastTo<ILoadableItem>();
            item.RefreshMoveItem();
        }
    }
    [CommandAttribute(ImageName = "Refresh", GroupType = BarItemGroupType.检索, Label = "刷新", ToolTip = "刷新列表")]
    public class RefreshUnloadItemCommand : Wpf.Command.ListViewCommand
    {
        /// <summary>
        /// Uses the same guard as the other refresh commands; only RefreshUnoadItem is called.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var logicalView = view.Relations.Find("mainView");

            return logicalView?.Current is ILoadableItem;
        }

        public override void Execute(ListLogicalView view)
        {
            var item = view.Relations.Find("mainView").Current.CastTo<ILoadableItem>();
            item.RefreshUnoadItem();
        }
    }

    [CommandAttribute(ImageName = "PackageRefresh", GroupType = BarItemGroupType.预定义命令, Label = "重新上料", ToolTip = "重新上料")]
    public class ReloadItemCommand : Wpf.Command.ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var logicalView = view.Relations.Find("mainView");

            // The row selected in this list must also be an UnloadItem that is not NG and whose
            // State is 正常. With no selection or another row type, the ?. yields null, and null ==
            // false evaluates false, so the command stays disabled.
            return logicalView?.Current is ILoadableItem && (view.Current as UnloadItem)?.IsNg == false && (view.Current as UnloadItem)?.State == UnloadState.正常;
        }

        public override void Execute(ListLogicalView view)
        {
            // CanExecute guarantees this is an UnloadItem, so item.Id is not dereferenced on null
            // here.
            var item = view.Current as UnloadItem;

            try
            {
                // If ReloadItem throws, neither list is refreshed and no success message appears;
                // the exception goes to Alert instead.
                AppRuntime.Service.Resolve<LoadItemController>().ReloadItem(item.Id);
                var loadableItem = view.Relations.Find("mainView").Current.CastTo<ILoadableItem>();
                loadableItem.RefreshUnoadItem();
                loadableItem.RefreshLoadItem();
                ClientRuntime.MessageService.ShowMessage("重新上料成功".L10N());
            }
            catch (Exception ex)
            {
                Extenstion.Alert(ex);
            }

        }
    }

    [CommandAttribute(ImageName = "AlertCircleOutline", GroupType = BarItemGroupType.预定义命令, Label = "不良下料", ToolTip = "不良下料")]
    public class UnloadDefectItemCommand : Wpf.Command.ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var logicalView = view.Relations.Find("mainView");

            // Also needs a selected row in this list, because Execute reads that row's id.
            return view.Current != null && logicalView?.Current is ILoadableItem;
        }

        public override void Execute(ListLogicalView view)
        {
            // Configures the defect picker to accept several defects, each with a quantity, chosen
            // from every Defect entity.
            DefectControl editor = DefectControlFactory.CreateControl();
            editor.AllowMultiple = true;
            editor.AllowQty = true;
            editor.Defects.AddRange(CYVIVO.Domain.RF.GetAll<CYVIVO.Defects.Defect>());

            // A new Guid gives each opening its own dialog key.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), editor, w =>
            {

                w.Title = "不良下料录入".L10N();
                w.Height = 500;
                w.Width = 650;
                w.MinHeight = 350;
                w.MinWidth = 400;

                // The work runs in Closing so that setting e.Cancel keeps the dialog open. Closing
                // without OK does nothing.
                w.Closing += (s, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        // Pressing OK with no defect selected keeps the dialog open and sends no
                        // request.
                        if (editor.SelectedValue.Count == 0)
                        {
                            e.Cancel = true;
                            return;
                        }


                        try
                        {
                            var targetId = view.Current.GetId().ConvertTo<double>();
                            // Maps each selection to a DefectData holding its quantity and defect
                            // id.
                            var defects = editor.SelectedValue.Select(p => new CYVIVO.MES.WIP.DefectData { Qty = p.Qty, DefectId = p.Defect.Id }).ToList();

                            AppRuntime.Service.Resolve<LoadItemController>().UnloadItem(targetId, defects);

                            var loadableItem = view.Relations.Find("mainView").Current as ILoadableItem;
                            loadableItem.RefreshLoadItem();
                            loadableItem.RefreshUnoadItem();
                        }
                        catch (Exception ex)
                        {
                            Extenstion.Alert(ex);
                            // If the call fails, the error is shown and the dialog stays open so
                            // the input can be retried.
                            e.Cancel = true;
                        }
                    }
                };
            });
        }
    }
    [CommandAttribute(ImageName = "ArrowUpBoldHexagonOutline", GroupType = BarItemGroupType.预定义命令, Label = "正常下料", ToolTip = "正常下料")]
    public class UnloadItemCommand : Wpf.Command.ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var logicalView = view.Relations.Find("mainView");

            return view.Current != null && logicalView?.Current is ILoadableItem;
        }

        public override void Execute(ListLogicalView view)
        {
            // A Calculator is used to enter the quantity to unload.
            var editor = new Calculator();
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), editor, w =>
            {

                w.Title = "正常下料数录入".L10N();
                w.Height = 400;
                w.Width = 400;
                w.Closing += (s, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        // Input with an error, or a value of zero or less, keeps the dialog open.
                        // For example, 0 is rejected and 5 continues as 5m.
                        if (editor.HasError || editor.Value <= 0)
                        {
                            e.Cancel = true;
                            return;
                        }

                        var value = editor.Value.ConvertTo<decimal>();

                        try
                        {
                            // The selected row's id is converted to double to match the
                            // controller's UnloadItem parameter.
                            var targetId = view.Current.GetId().ConvertTo<double>();
                            AppRuntime.Service.Resolve<LoadItemController>().UnloadItem(targetId, value);

                            var loadableItem = view.Relations.Find("mainView").Current as ILoadableItem;
                            loadableItem.RefreshLoadItem();
                            loadableItem.RefreshUnoadItem();
                        }
                        catch (Exception ex)
                        {
                            // Cancels the close before showing the error, so the dialog stays open
                            // with the entered value.
                            e.Cancel = true;
                            Extenstion.Alert(ex);
                        }
                    }
                };
            });
        }
    }
}
