/*
 * Lets the user pick alert plugs from all the plugs the AlertController finds, and saves the picks
 * as new records. The full list is shown in a dialog. Double-clicking while a row is current
 * closes the dialog with result 0. The Closed handler then saves the selection and re-runs the
 * host view's query so the added plugs appear.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.Command;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Alert.Commands
{
    [Command(Label = "添加", ImageName = "AddEntity",GroupType = CommandGroupType.Normal,ToolTip = "添加")]
    public class AlertPlugAddCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            var allModules = AppRuntime.Service.Resolve<AlertController>().FindAllAlertPlugs();
            var lookup = AutoUI.ViewFactory.CreateListView(typeof(AlertPlug), "ListView");
            lookup.Data = allModules;
            ClientRuntime.Workbench.CreateKey("ListView", typeof(AlertPlug));
            ClientRuntime.Workbench.ShowDialog(lookup, w =>
            {
                w.Title = "选择预警模块".L10N();
                lookup.Control.MouseDoubleClick += (o,e) =>
                {
                    if (lookup.Current != null)
                        w.Close(0);
                };
                w.Closed += (o, e) =>
                {
                    // Saving needs all three: result 0, a current row, and at least one selected
                    // entity.
                    if (w.Result == 0 && lookup.Current != null&& lookup.SelectedEntities.Count>0)
                    {
                        var temp = new EntityList<AlertPlug>();
                        temp.AddRange(lookup.SelectedEntities);
                        // Marking each copy New makes the save treat it as a new record.
                        temp.ForEach(p=>p.PersistenceStatus = PersistenceStatus.New);
                        RepositoryFactory.Save(temp);
                        view.QueryView.TryExecuteQuery();
                    }
                };
            });
        }
    }
}
