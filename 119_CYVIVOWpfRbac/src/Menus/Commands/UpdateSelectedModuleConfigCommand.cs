/*
 * This variant updates only the root modules the user picks. A multi-select grid of root modules
 * is shown in a dialog. On OK with at least one row selected, the inherited UpdateModules runs on
 * those modules; on OK with none selected, closing is cancelled so the dialog stays open. Any
 * other result closes without updating.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

using System;
using System.Linq;
using System.Windows;

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
	/// <summary>
	/// 更新选定模块
	/// </summary>
	[Command(Label = "更新选定模块", Location = CYVIVO.MetaModel.View.CommandLocation.TopViewToolbar, GroupType = 20, ImageName = "Reload")]
	public class UpdateSelectedModuleConfigCommand : UpdateModuleConfigCommand
	{
		

		public override void Execute(LogicalView view)
		{ 

			GridControl grid = CreateSeletedControl();
			 
			ClientRuntime.Workbench.ShowDialog("UpdateSelectedModuleConfigCommand", grid, w =>
			  {
				  w.Title = "选择要更新的模块".L10N();
				  w.Height = 400;
				  w.Width = 680;
				  w.Closing += (x, y) =>
				  {
					  if (w.Result == MessageResult.OK)
					  {
						  var items = grid.SelectedItems.OfType<ModuleMeta>();
						  // An empty selection on OK keeps the dialog open instead of starting an
						  // update with nothing to update.
						  if (items.Count() > 0)
						  {
							  this.UpdateModules(items);
						  }
						  else
							  y.Cancel = true;
					  }
				  };
			  }); 
			  
		 
		}

		/// <summary>
		/// Builds a grid with Label and Key columns, a checkbox selector, and a search panel that
		/// finds only on click. It is bound to the root modules.
		/// </summary>
		private GridControl CreateSeletedControl()
		{
			var grid = new GridControl();
			grid.Columns.Add(new GridColumn { FieldName = "Label", Header = "名称".L10N(), Width = 200d });
			grid.Columns.Add(new GridColumn { FieldName = "Key", Header = "键值".L10N(), Width = 280d });
			grid.SelectionMode = MultiSelectMode.MultipleRow;
			grid.View.ShowSearchPanel(true);
			grid.View.ShowSearchPanelCloseButton = false;
			grid.View.ShowSearchPanelFindButton = true;
			grid.View.SearchPanelFindMode = FindMode.FindClick;
			// The cast relies on the grid's default view being a TableView.
			var tableView = grid.View as TableView;
			tableView.ShowGroupPanel = false;
			tableView.ShowCheckBoxSelectorColumn = true;
			tableView.CheckBoxSelectorColumnWidth = 40;
			grid.ItemsSource = CommonModel.Modules.Roots;
			grid.Margin = new Thickness(10);
			return grid;
		}
	}
}
