/*
 * Moves the current row to the end of the list. It is enabled only when the list has data, the
 * current row is not already last and has no tree parent, and the base check passes. The base
 * class then handles saving and reselecting the row.
 */
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Sort
{
	/// <summary>
	/// 排序置底命令 
	/// </summary>
	[Command(ImageName = "AlignBottom", Label = "置底", ToolTip = "当前行数据移到底部", GroupType = CommandGroupType.DataEditor)]
	public class MoveBottomCommand : MoveCommand
	{
		public override bool CanExecute(ListLogicalView view)
		{
			if (view.Data is null) return false;
			if (view.Current is null) return false;
			
			return view.Data?.Count > 0 && view.Data[view.Data.Count - 1] != view.Current && view.Current.GetTreePId() is null && base.CanExecute(View);
		}

		protected override Domain.Entity DoMove(ListLogicalView view)
		{
			view.Data.Move(view.Data.IndexOf(view.Current), View.Data.Count - 1);
			return View.Data[View.Data.Count - 1];
		}
	}
}
