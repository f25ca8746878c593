/*
 * Opens the burn report dialog from a data collection view. Execute first requires a selected work
 * order. It then inspects EquipParamList by reflection and stops if any selected parameter group
 * has a named parameter without a value. Next it builds a BurnReportViewModel from the work order,
 * the station and three reflected IDs, and loads the work order details. It warns about timed-out
 * pending requests, builds the UI from BurnReportUITemplate and wires up SN focus handling.
 * Finally it shows a modal dialog that disconnects the model when closing. The static helpers
 * search the visual tree depth-first for the SN editor and its inner TextBox.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MED.Core;
using CYVIVO.MES.BurnRecords;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.BurnRecords;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.MES.WorkOrders.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.MES.BurnRecords.Commands
{
    /// <summary>
    /// 烧录报工命令
    /// </summary>
    [Command(
        ImageName = "SettingFinish",
        Label = "烧录报工",
        ToolTip = "烧录配置信息下发",
        GroupType = CommandGroupType.工具)]
    public class BurnReportCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // 检查当前视图数据是否为 DataCollectionViewModel 且已选择工单
            if (view.Current is not DataCollectionViewModel dataCollectionVm) return false;
            // Execute repeats this check and reports a message, because the current record may
            // change between the enable check and the click.
            return dataCollectionVm.WorkOrder != null;
        }

        public override void Execute(DetailLogicalView view)
        {
            // 获取当前工单信息
            if (view.Current is not DataCollectionViewModel dataCollectionVm || dataCollectionVm.WorkOrder is null)
            {
                ClientRuntime.MessageService.ShowMessage("请先选择工单".L10N(), "操作提示".L10N());
                return;
            }

            // 校验参数下发列表中必填项是否已填写
            var paramListProp = dataCollectionVm.GetType().GetProperty("EquipParamList");
            if (paramListProp != null && paramListProp.GetValue(dataCollectionVm) is IEnumerable paramListObj)
            {
                // Every list element needs a bool IsSelect property; a missing property or a null
                // value throws here instead of being skipped.
                var selectedParams = paramListObj.Cast<object>()
                    .Where(p => (bool)p.GetType().GetProperty("IsSelect").GetValue(p))
                    .ToList();

                foreach (var param in selectedParams)
                {
                    var subParamListProp = param.GetType().GetProperty("ParamList");
                    if (subParamListProp != null && subParamListProp.GetValue(param) is IEnumerable subParamList)
                    {
                        foreach (var item in subParamList)
                        {
                            var nameProp = item.GetType().GetProperty("EquipModelParamName");
                            var valProp = item.GetType().GetProperty("Val");
                            if (nameProp != null && valProp != null)
                            {
                                var name = nameProp.GetValue(item) as string;
                                var val = valProp.GetValue(item) as string;
                                // 必填项为空则拦截
                                if (!string.IsNullOrEmpty(name) && string.IsNullOrEmpty(val))
                                {
                                    ClientRuntime.MessageService.ShowMessage("请填写报工参数。".L10N(), "操作提示".L10N());
                                    // Returning here stops before any view model or dialog is
                                    // created.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // 创建烧录报工实体
            var entity = new BurnReportViewModel
            {
                WorkOrder = dataCollectionVm.WorkOrder,
                Station = dataCollectionVm.Workstation?.Station,
            };

            // 加载工单信息
            entity.LoadWorkOrderInfo();

            // 获取数据收集模型中的调度任务等属性
            var dispatchTaskIdProperty = dataCollectionVm.GetType().GetProperty("DispatchTaskId");
            var processIdProperty = dataCollectionVm.GetType().GetProperty("ProcessId");
            var itemIdProperty = dataCollectionVm.GetType().GetProperty("ItemId");

            if (dispatchTaskIdProperty != null)
            {
                // The "as double?" cast needs a boxed double or null; any other type, such as int,
                // yields null. A missing property leaves the model's own default.
                entity.DispatchTaskId = dispatchTaskIdProperty.GetValue(dataCollectionVm) as double?;
            }
            if (processIdProperty != null)
            {
                entity.ProcessId = processIdProperty.GetValue(dataCollectionVm) as double?;
            }
            if (itemIdProperty != null)
            {
                entity.ItemId = itemIdProperty.GetValue(dataCollectionVm) as double?;
            }

            // 检查是否存在超时的待确认烧录请求
            var pendingMessage = entity.CheckTimeoutPendings();
            // The warning only informs the user; the dialog opens either way.
            if (!string.IsNullOrEmpty(pendingMessage))
            {
                ClientRuntime.MessageService.ShowMessage(pendingMessage, "待确认的烧录".L10N());
            }

            // 创建 UI 模板和视图
            var template = new BurnReportUITemplate();
            var controlResult = template.CreateUI();
            controlResult.MainView.Data = entity;

            // 获取详情视图
            var detailView = controlResult.MainView as DetailLogicalView;

            // 注册视图加载完成后的焦点设置
            if (detailView != null && detailView.LayoutControl != null)
            {
                // Focus wiring happens only when the main view is a DetailLogicalView with a
                // layout control. BeginInvoke at Loaded priority waits for the layout's inner
                // elements, and TryFocusSnInput then queues one more hop at Input priority.
                detailView.LayoutControl.Loaded += (s, e) =>
                {
                    // 延迟确保布局控件内部元素完全加载
                    detailView.LayoutControl.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TryFocusSnInput(detailView);
                    }), DispatcherPriority.Loaded);
                };

                // 监听 RequestFocus 属性变化
                entity.PropertyChanged += (s, e) =>
                {
                    // Setting RequestFocus back to false raises this handler again, but the
                    // RequestFocus check then stops it from focusing a second time.
                    if (e.PropertyName == nameof(entity.RequestFocus) && entity.RequestFocus)
                    {
                        TryFocusSnInput(detailView);
                        entity.RequestFocus = false;  // 重置标志
                    }
                };
            }

            // 显示对话框
            ClientRuntime.Workbench.ShowDialog(controlResult, (w) =>
            {
                w.Title = "烧录报工".L10N();
                // The dialog is sized at 70% of the work area; for example, a 1920×1040 area gives
                // 1344×728.
                w.Width = SystemParameters.WorkArea.Width * 0.7;
                w.Height = SystemParameters.WorkArea.Height * 0.7;
                w.Closing += (s, e) =>
                {
                    // Disconnect is tied to Closing, so the connection is released however the
                    // dialog is dismissed.
                    entity.Disconnect();
                };
            });
        }

        /// <summary>
        /// 尝试聚焦到 SN 输入框
        /// </summary>
        /// <remarks>
        /// 在视觉树中查找 Sn 控件，如为编辑器则取其内部 TextBox，
        /// 然后调用 Keyboard.Focus() 与 Focus() 设置焦点。
        /// </remarks>
        private static void TryFocusSnInput(DetailLogicalView view)
        {
            // This try only covers queuing the action; exceptions thrown inside the queued lambda
            // surface later on the dispatcher, outside this catch.
            try
            {
                Debug.WriteLine("开始尝试聚焦到 SN 输入框");

                view.LayoutControl.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The search runs when the dispatcher reaches Input priority, after
                            // earlier layout work has finished.
                            var snEditor = FindEditorByPropertyName(view.LayoutControl, nameof(BurnReportViewModel.Sn));
                            Debug.WriteLine($"查找 Sn 编辑器结果: {snEditor?.GetType().Name ?? "null"}");

                            if (snEditor != null)
                            {
                                FrameworkElement target = snEditor;
                                // Any editor whose type name contains "Edit" or "Barcode" is
                                // searched for an inner TextBox. If none is found, the editor
                                // itself receives focus.
                                var editorType = snEditor.GetType().Name;
                                Debug.WriteLine($"控件类型: {editorType}");

                                // 如果是 EditBase 类型，需要查找内部的 TextBox
                        if (editorType.Contains("Edit") || editorType.Contains("Barcode"))
                        {
                            Debug.WriteLine("查找内部 TextBox");
                                    var textBox = FindFirstTextBox(snEditor);
                                    if (textBox != null)
                                    {
                                        target = textBox;
                                        Debug.WriteLine("找到内部 TextBox");
                                    }
                                }

                                // Keyboard.Focus sets keyboard focus directly, and the Focus()
                                // call that follows also sets logical focus within the focus
                                // scope.
                                var keyboardResult = Keyboard.Focus(target);
                                Debug.WriteLine($"Keyboard.Focus 返回: {keyboardResult?.GetType().Name ?? "null"}");

                                target.Focus();
                                Debug.WriteLine("已调用 Focus()");
                            }
                    else
                    {
                        Debug.WriteLine("未找到 SN 输入框控件");
                    }
                        }),                    DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"聚焦异常: {ex.Message}");
            }
        }

        /// <summary>
        /// 根据属性名查找对应的编辑器控件
        /// </summary>
        /// <param name="parent">父容器</param>
        /// <param name="propertyName">属性名</param>
        /// <returns>找到的控件，未找到返回 null</returns>
        private static FrameworkElement FindEditorByPropertyName(DependencyObject parent, string propertyName)
        {
            // The search is depth-first in visual-tree order and returns the first element whose
            // Tag or Name equals the property name, checking Tag first.
            if (parent == null) return null;

            // 遍历子元素，按 Tag 或 Name 匹配
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is FrameworkElement element)
                {
                    // 检查 Tag 属性
                    var tag = element.Tag?.ToString();
                    if (tag == propertyName)
                    {
                        Debug.WriteLine($"通过 Tag 找到控件: {element.GetType().Name}");
                        return element;
                    }

                    // 检查名称属性
                    if (element.Name == propertyName)
                    {
                        Debug.WriteLine($"通过 Name 找到控件: {element.GetType().Name}");
                        return element;
                    }
                }

                // 递归查找
                var result = FindEditorByPropertyName(child, propertyName);
                if (result != null)
                {
                    return result;
                }
            }

            // The caller treats null as "not found" and only logs it.
            return null;
        }
        
        /// <summary>
        /// 递归查找第一个 TextBox 控件
        /// </summary>
        private static TextBox FindFirstTextBox(DependencyObject parent)
        {
            if (parent == null) return null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // Being depth-first, this returns the first TextBox in visual order, even if it
                // sits inside a nested control.
                if (child is TextBox textBox)
                {
                    return textBox;
                }

                var result = FindFirstTextBox(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

    }
}
