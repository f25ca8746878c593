/*
 * Query save command that opens a dialog for a new EntityQuery record. When the dialog closes, it
 * fills the record from the query view and either validates and saves it or asks before discarding
 * it. Criteria views store the text form of their criteria, and other query views store their
 * current criteria object serialized to JSON. ListQueryCommand reads each form back the same way.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Query;
using CYVIVO.Security;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Workbench;
using CYVIVO.View.Workbench;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Wpf.Rbac.Query.Commands
{
    [Command(ImageName = "SaveFilter", Label = "保存", ToolTip = "保存过滤条件", DisplayMode = CommandDisplayMode.HideLabel, GroupType = CommandGroupType.QueryGroup)]
    public class SaveQueryCommand : QueryViewCommand , IAllowAnonymous
    {
        public override bool CanExecute(QueryLogicalView view)
        {
            return view is CriteriaLogicalView || view != null;
        }

        public override void Execute(QueryLogicalView view)
        {
            // The overload is chosen by runtime type here, because the static type of view would
            // always pick the QueryLogicalView overload.
            var criteriaView = view as CriteriaLogicalView;
            if (criteriaView != null)
            {
                SaveQuery(criteriaView);
            }
            else
            {
                SaveQuery(view);
            }
        }

        private void SaveQuery(QueryLogicalView view)
        {
            var entity = new EntityQuery();
            var ui = new DetailsUITemplate(entity.GetType(), "DetailsView").CreateUI();
            ui.MainView.Data = entity;
            Workbench.ShowDialog(ui, w =>
            {
                w.Title = "保存条件".L10N();
                w.Width = w.MinWidth;
                w.Height = w.MinHeight;

                w.Closing += (sender, e) => {
                    entity.ModuleKey = view.ModuleKey;
                    // Default values are left out and no type names are written, so the JSON holds
                    // only set values and is read back using the view's entity type.
                    entity.CriteriaString = Domain.Serialization.Json.DomainJsonConvert.SerializeObject(view.Current, new Domain.Serialization.Json.DomainJsonSerializerSettings() { DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore, TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None });
                    entity.CreateBy = AppRuntime.Identity.Id;
                    CheckSave(entity, e, w.Result);
                };
            });
        }

        private void SaveQuery(CriteriaLogicalView view)
        {
            var entity = new EntityQuery();
            var ui = new DetailsUITemplate(entity.GetType(), "DetailsView").CreateUI();
            ui.MainView.Data = entity;
            Workbench.ShowDialog(ui, w =>
            {
                w.Title = "保存条件".L10N();
                w.Width = w.MinWidth;
                w.Height = w.MinHeight;

                w.Closing += (sender, e) => {
                    entity.ModuleKey = view.ModuleKey;
                    // When there are no criteria, CriteriaString is left null.
                    entity.CriteriaString = view.Current.Criteria?.ToString();
                    entity.CreateBy = AppRuntime.Identity.Id;
                    CheckSave(entity, e, w.Result);
                };
            });
        }

        /// <summary>
        /// A result of 0 validates and saves. Validation errors cancel the close and show the
        /// messages, so the user can correct the record while the dialog stays open.
        /// </summary>
        private void CheckSave(EntityQuery entity,CancelEventArgs e, int result)
        {
            if (result == 0)
            {
                var validate = Validator.Validate(entity, ValidatorActions.All);
                if (validate.Count > 0)
                {
                    e.Cancel = true;
                    ClientRuntime.MessageService.ShowWarning(validate.ToString());
                    return;
                }
                RepositoryFactory.Save(entity);
            }
            else
            {
                // Any other result asks before closing; declining cancels the close.
                if (!ClientRuntime.MessageService.AskQuestion(("数据还未保存，是否继续退出？").L10N()))
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
