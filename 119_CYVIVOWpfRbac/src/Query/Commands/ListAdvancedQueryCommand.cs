/*
 * Advanced query command. It collects the visible properties from the current view's entity
 * metadata, builds an advanced query dialog from them and shows it with query and cancel buttons.
 * When the dialog closes with the first button, the handler reads the filter control's criteria
 * and runs the view's query. It then cancels the close, so the dialog stays open for further
 * queries.
 */
using DevExpress.Xpf.Editors.Filtering;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Query;
using CYVIVO.Security;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Workbench;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Rbac.Query.Commands
{
    [Command(ImageName = "TextQuality", Label = "高级查询", ToolTip = "高级查询", DisplayMode = CommandDisplayMode.HideLabel, GroupType = CommandGroupType.QueryGroup)]
    public class ListAdvancedQueryCommand : QueryViewCommand, IAllowAnonymous
    {
        public override bool CanExecute(QueryLogicalView view)
        {
            return view is CriteriaLogicalView || view != null;
        }

        public override void Execute(QueryLogicalView view)
        {
            var entityPropertyViewMetaList = new List<EntityPropertyViewMeta>();
            var entityViewMeta = ((EntityViewMeta)view.Meta);
            // Only visible properties are passed to the filter grid, so hidden properties cannot
            // be filtered on.
            foreach (EntityPropertyViewMeta item in entityViewMeta.EntityProperties)
            {
                if (item.IsVisible)
                {
                    entityPropertyViewMetaList.Add(item);
                }
            }

            var ui = new AdvancedQueryUITemplate
            {
                ViewGroup = EntityQueryViewConfig.AdvancedView,
                GridEntityProperty = entityPropertyViewMetaList
            }.CreateUI();
            Workbench.ShowDialog(ui, w =>
            {
                w.Title = "高级查询".L10N();
                w.Commands.Clear();
                // The order of these commands sets the result index, so the Result of 0 checked in
                // the Closing handler is the first command added here.
                w.Commands.Add("查询".L10N());
                w.Commands.Add("取消".L10N());
                w.Width = 600;
                w.Height = 400;
                w.Closing += (sender, e) =>
                {
                    var key = view.ModuleKey;
                    if (w.Result == 0)
                    {
                        var dialogContent = sender as DialogContent;
                        // The filter control is taken as the second child of the dialog's content
                        // panel, so this depends on the template's layout order.
                        var grid = ((dialogContent.Content as Panel).Children[1] as FilterControl);
                        var filterCriteriaString = grid.ActualFilterCriteria;

                        view.TryExecuteQuery();
                        e.Cancel = true;
                    }
                };
            });
        }

    }
}
