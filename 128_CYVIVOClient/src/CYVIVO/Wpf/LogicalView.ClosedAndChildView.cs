/*
 * Adds to LogicalView a command bar holder, a Closed event and a search over child views by entity
 * type.
 */
using System;
using System.Linq;

namespace CYVIVO.Wpf
{
    /// <summary>怎样找子视图</summary>
    public enum FindChildViewBehavior
    {
        /// <summary>最近的一个</summary>
        Recent,
    }

    public abstract partial class LogicalView
    {
        /// <summary>视图的命令栏（UI 模板生成时），没有命令时为空</summary>
        public System.Windows.FrameworkElement CommandsContainer { get; internal set; }

        /// <summary>视图所在的页关闭之后</summary>
        public event EventHandler Closed;

        /// <summary>发出 Closed（视图所在的页关闭之后）</summary>
        internal void OnClosed() => this.Closed?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// 实体类型为 <paramref name="entityType"/> 的子视图，没有时为空：Recent 为最近的（先找直接的子视图，再逐层向下）
        /// </summary>
        public LogicalView GetChildView(Type entityType, FindChildViewBehavior behavior = FindChildViewBehavior.Recent)
        {
            // The search is breadth-first: all direct children are checked, then all
            // grandchildren, and so on. The shallowest match wins, and within a level the first
            // one in list order.
            var level = this.ChildrenViews;
            while (level.Count > 0)
            {
                // IsAssignableFrom also matches views over subtypes of entityType.
                var found = level.FirstOrDefault(v => entityType.IsAssignableFrom(v.EntityType));
                if (found != null) return found;
                level = level.SelectMany(v => v.ChildrenViews).ToList();
            }
            return null;
        }
    }
}
