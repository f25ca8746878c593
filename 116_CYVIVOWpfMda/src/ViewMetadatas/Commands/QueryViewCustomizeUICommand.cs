/*
 * Opens a dialog where a query view's UI metadata can be customized. Execute builds a detail form
 * for EntityViewMetadataVer from the QueryViewMeta template, fills a fresh record from the view
 * through MetaValuesAssignmentMethod, and shows it in a workbench dialog. Template_BlocksDefined
 * removes the children-property and detail-group child blocks from that form.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace CYVIVO.Wpf.Mda.ViewMetadatas.Commands
{
    [CommandAttribute(Label = "界面设置", ImageName = "ConfigItem", GroupType = 100, ToolTip = "界面配置功能", DisplayMode = CommandDisplayMode.Default)]
    public class QueryViewCustomizeUICommand : QueryViewCommand
    {
        public override void Execute(QueryLogicalView view)
        {
            var data = new CYVIVO.Mda.Metadatas.Views.EntityViewMetadataVer();
            var template = new DetailsUITemplate(typeof(CYVIVO.Mda.Metadatas.Views.EntityViewMetadataVer), "QueryViewMeta");
            // The handler is attached before CreateUI builds the form from the template's blocks,
            // so its block removals apply to this form.
            template.BlocksDefined += Template_BlocksDefined;
            var control = template.CreateUI();
            MetaValuesAssignmentMethod.AssignMetaValues(view, data);
            MetaValuesAssignmentMethod.AssignQueryViewCommandMetas(view, data);
            MetaValuesAssignmentMethod.AssignQueryViewPropertyMetas(view, data);
            // This is called only after all three assignment steps, so the saved state it records
            // includes the filled-in values.
            data.MarkSaved();
            control.MainView.Data = data;
            ClientRuntime.Workbench.ShowDialog(control, w =>
            {
                w.Title = "定制".L10N() + " " + view.Meta.Label.L10N();
                // Clearing w.Commands removes every command the dialog would otherwise show.
                w.Commands.Clear();
            });
        }

        private void Template_BlocksDefined(object sender, CodeBlocksDefinedEventArgs e)
        {
            // Only the first child block of each type is removed. A null result means the template
            // has no such block, and nothing changes.
            var childrenInfo = e.Blocks.Children.FirstOrDefault(p => p.MainBlock.EntityType == typeof(CYVIVO.Mda.Metadatas.Views.EntityChildrenPropertyViewMetadataVer));
            if (childrenInfo != null)
            {
                e.Blocks.Children.Remove(childrenInfo);
            }
            var configInfo = e.Blocks.Children.FirstOrDefault(p => p.MainBlock.EntityType == typeof(CYVIVO.Mda.Metadatas.Views.DetailPropertyGroupVer));
            if (configInfo != null)
            {
                e.Blocks.Children.Remove(configInfo);
            }
        }
    }
}
