/*
 * Lazily yields every descendant of type T below a parent in the visual tree, depth first, each
 * match before its own descendants.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 界面的帮助方法
    /// </summary>
    public static class Util
    {
        /// <summary>控件树中 <paramref name="parent"/> 之下所有 <typeparamref name="T"/> 类型的控件（深度优先）</summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            // A null parent yields nothing.
            if (parent == null) yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found) yield return found;
                // Matches are searched too, so nested matches are also returned.
                foreach (var descendant in FindVisualChildren<T>(child)) yield return descendant;
            }
        }
    }
}
