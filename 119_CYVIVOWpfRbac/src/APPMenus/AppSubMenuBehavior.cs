/*
 * When attached to a list view whose grid uses a TreeListView, sets the tree to expand all of its
 * nodes automatically.
 */
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.Rbac.APPMenus
{
    public class AppSubMenuBehavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            var view = this.View as ListLogicalView;

            if (view.Control.View is TreeListView)
            {
                (view.Control.View as TreeListView).AutoExpandAllNodes = true;
            }
        }
    }
}
