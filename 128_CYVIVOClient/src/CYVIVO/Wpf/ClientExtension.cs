/*
 * Extension helpers used across the client's UI and command code. Most forward directly to
 * existing string, reflection and enumerable helpers. The rest add small client-side operations:
 * closing a dialog with a button result, showing a view in a dialog, running a command only when
 * it can execute, and detaching a WPF element from its container so it can be placed elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 客户端各部分（115、116、120、112、114）调用的扩展方法：它们的文件在 CYVIVO.Wpf 之下的命名空间中，不引用 System 也能用
    /// </summary>
    public static class ClientExtension
    {
        /// <summary>翻译文本（同 System.StringExtension.L10N）</summary>
        public static string L10N(this string text) => StringExtension.L10N(text);

        /// <summary>格式化文本（同 System.StringExtension.FormatArgs）</summary>
        public static string FormatArgs(this string format, params object[] args) => StringExtension.FormatArgs(format, args);

        /// <summary>不区分大小写地比较（同 System 的 EqualsIgnoreCase）</summary>
        public static bool EqualsIgnoreCase(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

        /// <summary>编辑器的控件绑定属性值所用的路径（属性名）</summary>
        public static string DisplayPath(this CYVIVO.MetaModel.View.WPFEntityPropertyViewMeta meta) => meta.Name;

        /// <summary>程序集中能加载的类型（同 System 的 GetTypesSafely）</summary>
        public static IEnumerable<Type> GetTypesSafely(this System.Reflection.Assembly assembly) => TypeAndTextExtension.GetTypesSafely(assembly);

        /// <summary>转换为 <typeparamref name="T"/>（类型不符时抛出 InvalidCastException）</summary>
        public static T CastTo<T>(this object value) => (T)value;

        /// <summary>对每一项执行 <paramref name="action"/></summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) => EnumerableExtension.ForEach(source, action);

        /// <summary>在 <paramref name="index"/> 处插入实体</summary>
        public static void Insert(this EntityList list, int index, Entity entity) => ((IList)list).Insert(index, entity);

        /// <summary>以按钮序号 <paramref name="result"/> 关闭对话框</summary>
        public static void Close(this IDialogContent dialog, int result)
        {
            // Result is set before Close so the chosen button index is already in place when the
            // dialog closes.
            dialog.Result = result;
            dialog.Close();
        }

        /// <summary>在对话框中显示视图的控件</summary>
        public static int ShowDialog(this IWorkbench workbench, LogicalView view, Action<IDialogContent> config = null)
            => workbench.ShowDialog(view.Control, config);

        /// <summary>可以执行时执行命令，返回是否执行了</summary>
        public static bool TryExecute(this ClientCommand command, object parameter = null)
        {
            // When CanExecute is false, Execute is not called at all.
            if (!command.CanExecute(parameter)) return false;
            command.Execute(parameter);
            return true;
        }

        /// <summary>
        /// 把控件从它所在的容器中取下（以便放到别处，如对话框中）：<paramref name="logical"/> 为真时取它的逻辑父元素，否则取可视父元素
        /// </summary>
        public static void RemoveFromParent(this System.Windows.FrameworkElement element, bool logical)
        {
            // In logical mode the visual parent is used only when the logical Parent is null.
            // Otherwise only the visual parent is looked up.
            var parent = logical ? element.Parent ?? System.Windows.Media.VisualTreeHelper.GetParent(element) : System.Windows.Media.VisualTreeHelper.GetParent(element);
            // The first matching case wins. Any other parent type, or a null parent, leaves the
            // element where it is.
            switch (parent)
            {
                case System.Windows.Controls.Panel panel: panel.Children.Remove(element); break;
                case System.Windows.Controls.ItemsControl items: items.Items.Remove(element); break;
                // This clears Content without checking that it is this element. The same holds for
                // the presenter and decorator cases below.
                case System.Windows.Controls.ContentControl content: content.Content = null; break;
                case System.Windows.Controls.ContentPresenter presenter: presenter.Content = null; break;
                case System.Windows.Controls.Decorator decorator: decorator.Child = null; break;
            }
        }
    }
}
