/*
 * When attached, switches the view's grid to multiple-row selection and shows a check-box column
 * for picking rows.
 */
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.Common.ViewBehaviors
{
	/// <summary> 多行视图行为类。 </summary>
	public class MultipleRowViewBehavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            var gridControl = View.Control as GridControl;
            (gridControl.View as TableView).ShowCheckBoxSelectorColumn = true;
            gridControl.SelectionMode = MultiSelectMode.MultipleRow;
        }
    }
}
