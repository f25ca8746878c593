/*
 * Menu rows in a tree list can be dragged to reorder and re-parent them, with drops that break
 * module rules refused. On attach it turns off row selection, takes the base behavior's drag-drop
 * manager as a TreeListDragDropManager and subscribes to DragOver and Dropped. DragOver refuses a
 * drop that would give a module-key menu a child or would put a module-key menu at the root level,
 * and shows a tip through the manager. Dropped expands the target node.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;

using CYVIVO.Rbac.Menus;
using CYVIVO.Wpf.Common.Sort.Behaviors;

namespace CYVIVO.Wpf.Rbac.Menus.Behavior
{
	/// <summary>
	/// 菜单拖拽
	/// </summary>
	public class DragDropMenuBehavior : Common.Sort.Behavior.DragDropBehavior
	{
		public DragDropMenuBehavior() : base()
		{
			// The parameterless constructor turns AltSwitch on; the other constructor lets the
			// caller choose.
			AltSwitch = true;

		}

		public DragDropMenuBehavior(bool altSwitch) : base()
		{
			this.AltSwitch = altSwitch;


		}
		/// <summary>
		/// This is set only in OnAttachDragDropBehaviored, so SetTips and both handlers depend on
		/// attach having run first.
		/// </summary>
		private TreeListDragDropManager _MenuViewBehavior { get; set; }

		protected override void AttachDragDropBehavior()
		{

			base.AttachDragDropBehavior();
		}
		protected override void OnAttachDragDropBehaviored()
		{

			((DataControlBase)MainView.Control).SelectionMode = MultiSelectMode.None;
			// The handlers are subscribed before the base attach step runs.
			_MenuViewBehavior = this.DragDropManager as TreeListDragDropManager;
			_MenuViewBehavior.DragOver += menuViewBehavior_DragOver;
			_MenuViewBehavior.Dropped += MenuViewBehavior_Dropped;
			base.OnAttachDragDropBehaviored();

		}

		private void MenuViewBehavior_Dropped(object sender, DevExpress.Xpf.Grid.DragDrop.TreeListDroppedEventArgs e)
		{
			// Expanding the target row makes the rows dropped into that node visible.
			var treeView = ((GridControl)MainView.Control).View as TreeListView;
			if (e.TargetNode != null)
				treeView.ExpandNode(e.TargetNode.RowHandle);
		}

		private void SetTips(string tips)
		{
			_MenuViewBehavior.SetTips(tips);
		}
		private void menuViewBehavior_DragOver(object sender, TreeListDragOverEventArgs e)
		{
			


			{
				// Only the first dragged row is checked against the menu rules.
				if (e.DraggedRows[0] is TreeListNode d)
				{
					if (d.Content is Menu)
					{
						var targetMenu = e.TargetNode?.Content as Menu;
						var sourceMenu = (e.DraggedRows[0] as TreeListNode)?.Content as Menu;
						{
							if (sourceMenu != null)
							{
								// A menu with a ModuleKey can't take child menus, so dropping into
								// such a node is refused with a tip.
								if (e.DropTargetType == DevExpress.Xpf.Grid.DropTargetType.InsertRowsIntoNode && targetMenu.ModuleKey.IsNotEmpty())
								{
									e.AllowDrop = false;
									SetTips("模块不能存在下级菜单");
								}
								else if (e.DropTargetType == DevExpress.Xpf.Grid.DropTargetType.InsertRowsBefore || e.DropTargetType == DevExpress.Xpf.Grid.DropTargetType.InsertRowsAfter)
								{
									// A before or after insert makes the source a sibling of the
									// target. A null TreePId puts the target at root, so a
									// module-key source would land at root, and that is refused.
									if (targetMenu.TreePId==null&& sourceMenu.ModuleKey.IsNotEmpty())
									{
										e.AllowDrop = false;
										SetTips("模块必须拥有上级菜单");
									}
								}
							}
							else
							{
								e.AllowDrop = false;

								SetTips("不支持的操作");

							}
						}
						// The tip is cleared once no rule above has refused the drop.
						if (e.AllowDrop)
						{
							SetTips("");
						}
						 
					}

				}

				// The event is marked handled only when the drop is refused.
				e.Handled = !e.AllowDrop;
			}

		}

	}
}
