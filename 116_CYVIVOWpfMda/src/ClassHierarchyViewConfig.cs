/*
 * Sets up the list view of child-to-base class relations. Four columns show the short and full
 * names of the child type and the base type, and the behavior that expands the tree is attached.
 */
using CYVIVO.Mda.Metadatas;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Mda
{
    /// <summary>
    ///     <see cref="ClassHierarchy"/>的视图配置类
    /// </summary>
    public class ClassHierarchyViewConfig : WPFViewConfig<ClassHierarchy>
    {
        /// <summary>
        /// The detail view is left unconfigured; only the list view is set up.
        /// </summary>
        protected override void ConfigView()
        {
        }

        protected override void ConfigListView()
        {
            // Each column reads through a navigation property, ChildrenType or BaseType. Full-name
            // columns get width 250 and short-name columns 150.
            View.Property(p => p.ChildrenType.Name).
                HasLabel("子类名").ShowInList(150);
            View.Property(p => p.ChildrenType.FullName).
                HasLabel("子类全名").ShowInList(250);
            View.Property(p => p.BaseType.Name).
                HasLabel("基类名").ShowInList(150);
            View.Property(p => p.BaseType.FullName).
                HasLabel("基类全名").ShowInList(250);
            //设置
            View.AddBehavior<ClassHierarchy>(typeof(ClassHierarchyBehavior));
        }
    }
}
