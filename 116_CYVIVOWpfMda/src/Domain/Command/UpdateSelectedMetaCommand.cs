/*
 * Lets the user pick entity metadata entries from a searchable multi-select grid shown in a
 * dialog, then refreshes only those entries. Execute builds the grid and opens it modally. When
 * the dialog closes with OK, the checked EntityMeta rows go to the inherited UpdateMetadata. The
 * grid fills itself from CommonModel.Entities after it loads, doing the loading work on a
 * background thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PropertyGrid;
using CYVIVO.Wpf.Command;
using CYVIVO.View.Workbench;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Mda.Domain.Command
{
    [Command(Label = "选择更新", ToolTip = "更新选择的实体", ImageName = "Reload", GroupType = KnownCommandGroup.Unknown)]
    public class UpdateSelectedMetaCommand : UpdateMetadataCommand
    {
        public override void Execute(ListLogicalView view)
        {
            // Does nothing while the inherited WaitWin is non-null.
            if (WaitWin != null)
                return;

            var grid = CreateSeletedControl();
            ClientRuntime.Workbench.ShowDialog(nameof(UpdateSelectedMetaCommand), grid, w =>
            {
                w.Title = "更新选择的实体元数据".L10N();
                w.Height = 450;
                w.Width = 800;
                w.Closing += (s, e) =>
                {
                    if (w.Result == UserResult.OK)
                    {
                        // OfType drops any selected row that is not an EntityMeta.
                        var selected = grid.SelectedItems.OfType<EntityMeta>();
                        // Pressing OK with nothing checked cancels the close, so the dialog stays
                        // open; closing with any other result skips the update entirely.
                        if (selected.Count() > 0)
                            UpdateMetadata(() => selected);
                        else
                            e.Cancel = true;
                    }
                };
            });
        }

        private GridControl CreateSeletedControl()
        {
            var grid = new GridControl
            {
                Columns = { new GridColumn()
                    {
                        // The third column's FieldName is a nested property path, resolved through
                        // the entity's EntityType.
                        FieldName="Name",
                        Header = "名称".L10N(),
                         Width = 200
                    },
                    new GridColumn()
                    {
                        FieldName="Label",
                        Header = "标签".L10N(),
                        Width = 160
                    },
                    new GridColumn()
                    {
                        FieldName="EntityType.FullName",
                        Header = "类名".L10N(),
                        Width = 300
                    }
                },
                SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow
            };
            grid.View.ShowSearchPanel(true);
            grid.View.ShowSearchPanelCloseButton = false;
            grid.View.ShowSearchPanelFindButton = true;
            // Always mode filters rows as the user types, without waiting for the find button.
            grid.View.SearchPanelFindMode = DevExpress.Xpf.Editors.FindMode.Always; 

            (grid.View as TableView).ShowGroupPanel = false;
            (grid.View as TableView).ShowCheckBoxSelectorColumn = true;
            (grid.View as TableView).CheckBoxSelectorColumnWidth = 40;
            // Loading waits for Loaded so the dialog appears first under a loading panel; the
            // await resumes on the UI thread before ItemsSource is assigned.
            grid.Loaded += async (x, y) =>
            {
                grid.ShowLoadingPanel = true;
                await Task.Run(() => CommonModel.Entities.EnsureAllLoaded());
                grid.ItemsSource = CommonModel.Entities;
                grid.ShowLoadingPanel = false;
            };
            grid.Margin = new Thickness(10);
            return grid;
        }
    }
}
