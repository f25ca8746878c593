/*
 * Closes a DXDialog with a positive result when the user double-clicks a real data row in the list
 * view this behavior is attached to, so a double-click works like pressing OK. The dialog comes in
 * through the constructor, and OnAttach hooks the handler.
 */
using DevExpress.Xpf.Core;
using System.Windows.Input;
namespace CYVIVO.Wpf.Dashboard.Behaviors
{
    public class RowDoubleClickBehavior : ViewBehavior
    {
        private DXDialog _dialog;
        public RowDoubleClickBehavior(DXDialog dialog)
        {
            _dialog = dialog;
        }

        protected override void OnAttach()
        {
            ListLogicalView mainView = this.View as ListLogicalView;
            if (mainView != null)
            {
                mainView.Control.MouseDoubleClick += MouseDoubleClick;
            }
        }

        private void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListLogicalView mainView = this.View as ListLogicalView;
            var gridView = mainView.Control;
            int rowHandle = mainView.Control.View.GetRowHandleByMouseEventArgs(e);
            // int.MinValue means the click hit no row, such as a header or empty space, so the
            // dialog stays open.
            if (rowHandle == int.MinValue)
            {
                return;
            }

            //分组项则直接退出
            if (gridView.IsGroupRowHandle(rowHandle))
            {
                return;
            }

            // Setting DialogResult before Close makes ShowDialog return true, so the caller reads
            // the current row as the chosen one.
            _dialog.DialogResult = true;
            _dialog.Close();
        }
    }
}
