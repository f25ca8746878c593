/*
 * Small helpers: a non-empty string check that forwards to System.StringExtension, a walk up the
 * logical tree for the nearest ancestor of a given type, and a message-service overload that maps
 * a MessageLevel to a MessageBoxImage.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 113 的图表组件和 QMS 各部分调用的扩展方法（文本判空、逻辑树的父元素、按级别显示的消息）：它们的文件在 CYVIVO.Wpf 之下的命名空间中，不引用 System 也能用
    /// </summary>
    public static class DiagramClientExtension
    {
        /// <summary>文本不为 null 也不为空（同 System.StringExtension.IsNotEmpty）</summary>
        public static bool IsNotEmpty(this string value) => System.StringExtension.IsNotEmpty(value);

        /// <summary>逻辑树中（向上）第一个 <typeparamref name="T"/> 类型的父元素，没有时为 null</summary>
        public static T GetLogicalParent<T>(this System.Windows.DependencyObject element) where T : System.Windows.DependencyObject
        {
            // The walk starts at the parent, so the element itself is never returned. At the
            // logical root the parent is null and the method returns null.
            var parent = System.Windows.LogicalTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
                parent = System.Windows.LogicalTreeHelper.GetParent(parent);
            return parent as T;
        }

        /// <summary>显示一会儿就自动关闭的消息，图标按级别 <paramref name="level"/></summary>
        public static void ShowInstantMessage(this IMessageService service, string message, string caption, MessageLevel level)
        {
            // Error and Warning map to their own icons. Every other level shows the information
            // icon.
            var image = level == MessageLevel.Error ? System.Windows.MessageBoxImage.Error
                : level == MessageLevel.Warning ? System.Windows.MessageBoxImage.Warning
                : System.Windows.MessageBoxImage.Information;
            service.ShowInstantMessage(message, caption, image);
        }
    }
}
