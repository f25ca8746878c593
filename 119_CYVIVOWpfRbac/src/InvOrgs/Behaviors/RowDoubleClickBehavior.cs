/*
 * Lets a double-click on a data row of a list view accept and close the dialog passed in at
 * construction. Double-clicks outside any row, or on a group row, are ignored. The handler is
 * hooked once, when the behavior is attached.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using System.Windows.Input;

namespace CYVIVO.Wpf.Rbac.InvOrgs.Behaviors
{
    public class RowDoubleClickBehavior : ViewBehavior
    {
        private DXDialog _dialog;

        public IList<MouseButtonEventHandler> RowDoubleClickHandlers { get; } = new List<MouseButtonEventHandler>();

        public RowDoubleClickBehavior(DXDialog dialog)
        {
            this._dialog = dialog;
        }

        protected override void OnAttach()
        {
            var view = this.View as ListLogicalView;

            if (view != null)
            {
                // The grid control is hooked only when the view is a list view. Any other view
                // gets no double-click handler.
                view.Control.MouseDoubleClick += new MouseButtonEventHandler(this.MouseDoubleClick);
            }
        }

        private void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var view = this.View as ListLogicalView;
            var grid = view.Control;
            // Maps the mouse position to a row handle. The handle is invalid when the click lands
            // outside every row.
            int handle = grid.View.GetRowHandleByMouseEventArgs(e);

            if (handle == DataControlBase.InvalidRowHandle)
            {
                return;
            }

            if (grid.IsGroupRowHandle(handle))
            {
                return;
            }

            // DialogResult is set to true before closing, so the code that opened the dialog sees
            // the double-click as a confirmed choice.
            this._dialog.DialogResult = true;
            this._dialog.Close();
        }
    }
}
