/*
 * Links a saved number rule to a print template that the user picks from a dialog. CanExecute
 * requires the parent view's current item to be a NumberRule that is not new. Execute builds a
 * PrintTemplate list UI, fills it from PrintsController, and shows it modally. When the dialog
 * closes, CheckSave turns the first selected template into a NumberRuleInTemplate row.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.Prints.Commands;

namespace CYVIVO.Wpf.Common.NumberRules.Commands
{
    [CommandAttribute(ToolTip = "选择模板", ImageName = "AddEntity", GroupType = 10, Label = "选择模板")]
    public class NumberRuleSelectTemplateCommand : ListViewCommand
    {
        /// <summary>
        /// A new rule is rejected because its Id goes into the link row that CheckSave saves.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var n = view.Parent.Current as NumberRule;
            return n != null && n.PersistenceStatus != PersistenceStatus.New;
        }

        public override void Execute(ListLogicalView view)
        {
            PrintTemplate printTemplate = new PrintTemplate();
            ListUITemplate ints = new ListUITemplate(printTemplate.GetType(), "ListView");
            ints.ViewGroup = "LookViewConfig";
            // The "LookViewConfig" view group is set before CreateUI so the picker is built from
            // that group's list layout.
            var result = ints.CreateUI();

            result.MainView.Data = AppRuntime.Service.Resolve<PrintsController>().QueryList(printTemplate);

            ClientRuntime.Workbench.ShowDialog(result, c =>
            {
                c.Title = "选择模板"; 
                // The link is handled in Closing, so it runs however the dialog is closed;
                // CheckSave itself checks c.Result.
                c.Closing += (sender, e) =>
                {
                    CheckSave(result, view, c.Result);
                };
            });
        }

        /// <summary>
        /// Proceeds only when result is 0 and at least one row is selected; only the first selected
        /// template is used.
        /// </summary>
        private void CheckSave(ControlResult ui, ListLogicalView view, int result)
        {
            if (result == 0)
            {
                var lv = ui.MainView as ListLogicalView;
                if (lv != null && lv.SelectedEntities.Count > 0)
                {
                    var rule = view.Parent.Current as NumberRule;
                    var temp = lv.SelectedEntities[0] as PrintTemplate;

                    NumberRuleInTemplate ruleInTemplate = new NumberRuleInTemplate();
                    ruleInTemplate.RuleId = rule.Id;
                    ruleInTemplate.TemplateId = temp.Id;

                    // If the controller reports that this rule/template pair already exists,
                    // nothing is saved or added, but the list is still marked saved and refreshed.
                    if (!AppRuntime.Service.Resolve<NumberRuleController>().ExistsNumRuleInTem(ruleInTemplate))
                    {
                        RepositoryFactory.Save(ruleInTemplate);
                        view.Data.Add(ruleInTemplate); 
                    }

                    // The row was already persisted by RepositoryFactory.Save, so marking the list
                    // saved keeps the view from treating the added row as a pending change.
                    view.Data.MarkSaved();
                    view.RefreshControl();
                }
            }
        }

    }
}
