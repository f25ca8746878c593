/*
 * Finds the first descendant of a given type by walking the WPF logical tree depth-first.
 */
using System.Windows;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 逻辑树的查找
    /// </summary>
    public static class LogicalTreeExtension
    {
        /// <summary>逻辑树中（深度优先）第一个 <typeparamref name="T"/> 类型的子元素，没有时为 null</summary>
        public static T GetLogicalChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is T found) return found;
                // Children that are not DependencyObjects, such as plain strings, are skipped.
                // Each subtree is searched fully before the next sibling.
                if (child is DependencyObject element && element.GetLogicalChild<T>() is T inner) return inner;
            }
            return null;
        }
    }
}
