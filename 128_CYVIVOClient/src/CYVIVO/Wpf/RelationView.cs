/*
 * Pairs a relation type name with a view, so a view can look up its related views by that name.
 * Find compares names exactly and returns the view of the first matching pair, or null when none
 * matches.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 与视图关联的另一个视图，按关联的类型名（如 "mainView"）找到
    /// </summary>
    public class RelationView
    {
        public RelationView(string surrounderType, LogicalView view)
        {
            this.SurrounderType = surrounderType;
            this.View = view;
        }

        /// <summary>关联的类型名</summary>
        public string SurrounderType { get; }

        /// <summary>关联的视图</summary>
        public LogicalView View { get; }
    }

    /// <summary>
    /// 视图的关联视图
    /// </summary>
    public class RelationViewCollection : Collection<RelationView>
    {
        /// <summary>按关联的类型名找关联的视图，没有时为空</summary>
        public LogicalView Find(string surrounderType) => this.FirstOrDefault(r => r.SurrounderType == surrounderType)?.View;
    }
}
