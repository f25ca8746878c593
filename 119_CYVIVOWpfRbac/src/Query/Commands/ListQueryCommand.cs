/*
 * Saved-filter command. It lists the EntityQuery records fetched for the view's module key and the
 * current user in a dialog. On close it either applies the chosen record to the query view or
 * confirms discarding unsaved edits to the list. A grid handler turns editing off when the
 * selected record belongs to another user.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Query;
using CYVIVO.Security;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Workbench;
using CYVIVO.View.Workbench;
using System.ComponentModel;

namespace CYVIVO.Wpf.Rbac.Query.Commands
{
    [Command(ImageName = "ApplyFilter", Label = "过滤", ToolTip = "打开保存的过滤条件", DisplayMode = CommandDisplayMode.HideLabel, GroupType = CommandGroupType.QueryGroup)]
    public class ListQueryCommand : QueryViewCommand, IAllowAnonymous
    {
        public override bool CanExecute(QueryLogicalView view)
        {
            return view is CriteriaLogicalView || view != null;
        }

        public override void Execute(QueryLogicalView view)
        {
            var ui = new ListUITemplate(typeof(EntityQuery), "ListView").CreateUI();
            var entityQueryCtrl = AppRuntime.Service.Resolve<EntityQueryController>();
            // Records are fetched using the view's module key and the current identity id.
            ui.MainView.Data = entityQueryCtrl.GetEntityQuerys(view.ModuleKey, AppRuntime.Identity.Id);
            var logicalview = ui.MainView as ListLogicalView;
            if (logicalview != null)
            {
                // The handler is attached only when the main view is a list view, because
                // CurrentItemChanged comes from that view's grid control.
                logicalview.Control.CurrentItemChanged += EntityQuery_CurrentItemChanged;
            }

            Workbench.ShowDialog(ui, w =>
            {
                w.Title = "条件列表".L10N();
                w.Width = 600;
                w.Height = 400;
                w.Closing += (sender, e) =>
                {
                    CheckQuery(ui,view, w.Result, e);
                };
            });
        }

        private void EntityQuery_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            var gridControl = sender as GridControl;
            if (gridControl == null)
            {
                return;
            }
            var entityQueryObj = gridControl.SelectedItem as EntityQuery;
            if (entityQueryObj != null)
            {
                // The warning appears only while editing is still allowed; once editing is
                // switched off, later rows from other users are selected without a warning.
                if (entityQueryObj.CreateBy != AppRuntime.Identity.Id && gridControl.View.AllowEditing)
                {
                    gridControl.View.AllowEditing = false;
                    ClientRuntime.MessageService.ShowWarning("只能修改自己保存的查询条件！".L10N());
                }
            }
        }

        /// <summary>
        /// Runs from the dialog's Closing event. A result of 0 applies the first selected record,
        /// and any other result checks the list for unsaved changes.
        /// </summary>
        private void CheckQuery(ControlResult ui,QueryLogicalView queryView, int result, CancelEventArgs e)
        {
            if (result == 0)
            {
                var listLogicalView = ui.MainView as ListLogicalView;
                if (listLogicalView != null && listLogicalView.SelectedEntities.Count > 0)
                {
                    var entityQurey = listLogicalView.SelectedEntities[0] as EntityQuery;
                    // Criteria views take the stored string as an expression criteria. Other query
                    // views get the string deserialized from JSON into a criteria object of the
                    // view's entity type.
                    if (queryView is CriteriaLogicalView)
                    {
                        var criteriaView = queryView as CriteriaLogicalView;
                        criteriaView.Current.CriteraType = ECriteriaType.Expression;
                        criteriaView.Current.SetCriteriaFromString(entityQurey.CriteriaString);
                        criteriaView.TryExecuteQuery();
                    }
                    else
                    {
                        queryView.Current = Domain.Serialization.Json.DomainJsonConvert.DeserializeObject(entityQurey.CriteriaString, queryView.EntityType) as Criteria;
                        queryView.TryExecuteQuery();
                    }
                }
            }
            else
            {
                // Answering no to the question cancels the close and keeps the unsaved list edits.
                if (((IDirtyAware)ui.MainView.Data).IsDirty)
                {
                    if (!ClientRuntime.MessageService.AskQuestion(("数据还未保存，是否继续退出？").L10N()))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
