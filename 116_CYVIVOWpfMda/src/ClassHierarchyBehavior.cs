/*
 * Makes the class-hierarchy list view open with every tree node expanded, by turning on
 * auto-expand when attached.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Mda.Metadatas;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Mda
{
    /// <summary>
    /// 类继承关系行为-自动展开节点
    /// </summary>
    public class ClassHierarchyBehavior : ViewBehavior
    {
        /// <summary>
        /// The casts require the view to be a list view whose control is a GridControl showing a
        /// TreeListView; any other setup throws here.
        /// </summary>
        protected override void OnAttach()
        {
            (((GridControl)(View as ListLogicalView).Control).View as TreeListView).AutoExpandAllNodes = true;
        }
    }
}
