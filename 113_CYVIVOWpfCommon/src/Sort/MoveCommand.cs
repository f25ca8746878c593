/*
 * Base for row-reordering commands. Subclasses do the move in DoMove and return the moved entity.
 * Execute wraps that move in a moving-items scope and a single undo step. It saves when the view
 * edits directly, then refreshes the control and reselects the moved entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Behaviors;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Sort
{
	/// <summary>
	/// 排序命令基类，例如：置底、置顶、下移、上移
	/// </summary>
	public abstract class MoveCommand : ListViewCommand
	{
		protected abstract Entity DoMove(ListLogicalView view);
		public override bool CanExecute(ListLogicalView view) => view.SelectedEntities.Count == 1;

		public override void Execute(ListLogicalView view)
		{
			using (View.Data.MovingItems())
        	{
	            using (View.FindBehavior<MementoViewBehavior>()?.MultipleStep())
	            {
	                var entity = DoMove(View);
	                if (View.Meta.EditMode == EditMode.Directly)
	                {
	                    entity.Save();
	                    view.Data.MarkSaved();
	                }

	                View.RefreshControl();
	                view.Current = entity;
	            }
        	}
		}
	}
}
