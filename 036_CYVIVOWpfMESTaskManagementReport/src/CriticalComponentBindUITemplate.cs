/*
 * Binds a details form to a CriticalComponentBindViewModel and moves keyboard focus between its
 * product-SN and component-SN inputs. When the generated control loads, a recursive visual-tree
 * walk collects visible, enabled, non-read-only input editors, picks the two by name and queues
 * focus onto the product one. Later, each Focused event from the view model reads FocusTarget and
 * moves focus to the matching editor. The two editor references are locals shared by both
 * handlers, so a focus request raised before Loaded finds null and does nothing. For a TextEdit,
 * focus goes to the first TextBox inside it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    public class CriticalComponentBindUITemplate : CYVIVO.Wpf.DetailsUITemplate
    {
        /// <summary>
        /// Set only by the view-model constructor; when null, OnUIGenerated neither sets the view
        /// data nor subscribes any handler.
        /// </summary>
        private readonly CriticalComponentBindViewModel _viewModel;
        /// <summary>
        /// Used both as the view group passed to the base constructor and as the value assigned to
        /// ViewGroup.
        /// </summary>
        public static readonly string DetailsUIViewGroup = "DetailsView";

        protected override void OnUIGenerated(CYVIVO.Wpf.ControlResult ui)
        {
            base.OnUIGenerated(ui);

            // 设置 ViewModel
            if (_viewModel != null)
            {
                ui.MainView.Data = _viewModel;
            }

            // 订阅焦点事件
            var model = _viewModel;
            if (model != null)
            {
                // Written by the Loaded handler and read by the Focused handler, so they stay null
                // until the control has loaded.
                FrameworkElement productSnEditor = null;
                FrameworkElement componentSnEditor = null;

                // 监听控件加载完成，自动设置初始焦点
                ui.Control.Loaded += (s, e) =>
                {
                    // 查找所有可能的输入控件（支持 DevExpress TextEdit）
                    var allEditors = FindAllInputEditors(ui.Control);
                    // Diagnostic output only, listing index, type, name and enabled and visible
                    // state of each candidate.
                    Debug.WriteLine($"=== 找到 {allEditors.Count} 个输入控件 ===");
                    for (int i = 0; i < allEditors.Count; i++)
                    {
                        var ed = allEditors[i];
                        string info = $"[{i}] Type={ed.GetType().Name}, Name={ed.Name}, IsEnabled={ed.IsEnabled}, IsVisible={ed.IsVisible}";
                        Debug.WriteLine(info);
                    }

                    // 查找产品SN输入框和部件SN输入框
                    productSnEditor = allEditors.FirstOrDefault(ed => ed.Name == "ProductSnBarcode");
                    // FirstOrDefault takes the first match in depth-first order; if no editor has
                    // the name, the reference stays null and requests for that target are ignored.
                    componentSnEditor = allEditors.FirstOrDefault(ed => ed.Name == "ComponentSnBarcode");

                    // 设置初始焦点到产品SN输入框
                    if (productSnEditor != null)
                    {
                        Debug.WriteLine("尝试设置焦点到产品SN输入框: " + productSnEditor.GetType().Name);
                        // Queuing at Input priority runs the focus after the Loaded handler
                        // returns, so the editor's template children exist when FindFirstTextBox
                        // searches them.
                        productSnEditor.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // 获取目标控件
                            FrameworkElement target = productSnEditor;

                            // 如果是 TextEdit，先尝试找到内部的 TextBox
                            if (productSnEditor.GetType().Name == "TextEdit")
                            {
                                // The check is on the exact type name, so a class derived from
                                // TextEdit under another name gets focus on itself, not on an
                                // inner TextBox.
                                var innerTextBox = FindFirstTextBox(productSnEditor);
                                if (innerTextBox != null)
                                {
                                    target = innerTextBox;
                                    Debug.WriteLine("找到TextEdit内部的TextBox");
                                }
                            }

                            // 使用 WPF 标准焦点管理
                            var result = Keyboard.Focus(target);
                            Debug.WriteLine("Keyboard.Focus 返回: " + (result?.GetType().Name ?? "null"));

                            // 同时调用 Focus() 方法确保焦点正确设置
                            target.Focus();
                        }), DispatcherPriority.Input);
                    }
                    else
                    {
                        Debug.WriteLine("productSnEditor 是 null，无法设置焦点");
                    }
                };

                // 监听ViewModel的焦点设置请求
                model.Focused += (sender, e) =>
                {
                    string target = model.FocusTarget;
                    // No target means no focus change.
                    if (string.IsNullOrEmpty(target)) return;

                    // 解析焦点目标和操作类型
                    var parts = target.Split('|');
                    // Only the text before the first '|' picks the editor: "ComponentSn|Clear"
                    // selects componentSnEditor, and a string with no '|' is used whole. Any other
                    // value leaves targetInput null.
                    var focusTarget = parts[0];
                    FrameworkElement targetInput = null;

                    if (focusTarget == "ProductSn")
                        targetInput = productSnEditor;
                    else if (focusTarget == "ComponentSn")
                        targetInput = componentSnEditor;

                    // Null when Loaded has not run yet, the named editor was not found, or the
                    // target was not recognised.
                    if (targetInput != null)
                    {
                        // 延迟一下确保 UI 已更新
                        targetInput.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // 获取目标控件
                            FrameworkElement element = targetInput;

                            // 如果是 TextEdit，先尝试找到内部的 TextBox
                            if (targetInput.GetType().Name == "TextEdit")
                            {
                                var innerTextBox = FindFirstTextBox(targetInput);
                                if (innerTextBox != null)
                                {
                                    element = innerTextBox;
                                }
                            }

                            // 使用 WPF 标准焦点管理
                            Keyboard.Focus(element);

                            // 同时调用 Focus() 方法确保焦点正确设置
                            element.Focus();
                        }), DispatcherPriority.Input);
                    }
                };
            }
        }

        /// <summary>
        /// 在控件树中查找第一个 TextBox
        /// </summary>
        private FrameworkElement FindFirstTextBox(DependencyObject parent)
        {
            // Depth-first search: each child is tested and then searched in full before its next
            // sibling, so the first TextBox in visual-tree order wins.
            if (parent == null) return null;

            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // A matching TextBox is returned without searching its own children.
                if (child is TextBox textBox)
                {
                    return textBox;
                }

                var result = FindFirstTextBox(child);
                if (result != null) return result;
            }

            return null;
        }

        /// <summary>
        /// 在控件树中查找所有输入控件（支持 DevExpress TextEdit 等）
        /// </summary>
        private List<FrameworkElement> FindAllInputEditors(DependencyObject parent)
        {
            // Results collect in depth-first visual-tree order, which sets the order that
            // FirstOrDefault sees in the Loaded handler.
            var list = new List<FrameworkElement>();
            if (parent == null) return list;

            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is FrameworkElement fe)
                {
                    // 排除数据网格控件
                    var typeName = fe.GetType().Name;
                    // Continue skips both the test and the recursion, so no editor inside these
                    // grid types is ever collected.
                    if (typeName == "GridControl" || typeName == "DataGrid" ||
                        typeName == "TableView" || typeName == "GridDataViewBase")
                    {
                        // 跳过数据网格控件
                        continue;
                    }

                    // 检查是否是可编辑的输入控件
                    bool isInputControl = child is TextBox || typeName == "TextEdit" ||
                                           typeName.StartsWith("Barcode");

                    // WPF's IsVisible is false when any ancestor is hidden, so editors on
                    // collapsed parts of the form are left out.
                    if (isInputControl && fe.IsVisible && fe.IsEnabled)
                    {
                        // 检查是否可编辑（不是 ReadOnly）
                        bool isReadOnly = false;
                        if (child is TextBox tb)
                        {
                            isReadOnly = tb.IsReadOnly;
                        }
                        else
                        {
                            // 对于 DevExpress 控件，通过反射检查 IsReadOnly 属性
                            var prop = fe.GetType().GetProperty("IsReadOnly");
                            // Controls with no IsReadOnly property count as editable.
                            if (prop != null)
                            {
                                isReadOnly = (bool)prop.GetValue(fe);
                            }
                        }

                        if (!isReadOnly)
                        {
                            list.Add(fe);
                        }
                    }
                }

                // Recursion also runs below accepted controls, so a TextBox inside an accepted
                // TextEdit can be listed as well, just after it.
                list.AddRange(FindAllInputEditors(child));
            }

            return list;
        }

        /// <summary>
        /// With this constructor _viewModel stays null, so no data binding or focus handling
        /// happens.
        /// </summary>
        public CriticalComponentBindUITemplate(Type entityType) : base(entityType, "DetailsView")
        {
            this.ViewGroup = DetailsUIViewGroup;
        }

        /// <summary>
        /// viewModel must not be null, since GetType is called on it while the base constructor
        /// arguments are built.
        /// </summary>
        public CriticalComponentBindUITemplate(CriticalComponentBindViewModel viewModel) : base(viewModel.GetType(), "DetailsView")
        {
            _viewModel = viewModel;
            this.ViewGroup = DetailsUIViewGroup;
        }
    }
}
