/*
 * Form save command that opens a dialog for naming a new EntityQuery. As the dialog closes, it
 * fills the record with the form's module key, the current filter criteria text and the creator
 * id.
 */
using DevExpress.Xpf.Editors.Filtering;
using CYVIVO.View.Workbench;
using CYVIVO.Rbac.Query;
using CYVIVO.Security;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Workbench;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Rbac.Query.Commands
{
    [Command(ImageName = "SaveFilter", Label = "保存", ToolTip = "保存过滤条件", DisplayMode = CommandDisplayMode.Text, GroupType = CommandGroupType.QueryGroup)]
    public class SaveFormCommand : FormSaveCommand, IAllowAnonymous
    {
        public override void Execute(DetailLogicalView view)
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

                    // The filter control is read as the second child of the form's layout panel;
                    // when there are no criteria, CriteriaString is set to null.
                    var gridList = ((view.LayoutControl as Panel).Children[1] as FilterControl);
                    entity.ModuleKey = view.ModuleKey;
                    entity.CriteriaString = gridList.ActualFilterCriteria?.ToString();
                    entity.CreateBy = AppRuntime.Identity.Id;
                };
            });
        }
    }
}
