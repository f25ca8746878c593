/*
 * Opens a diagram designer dialog for the single selected dashboard settings row and loads the
 * row's Layout into it. The designer's diagram is written back into Layout when the designer
 * raises Saving, and again when the dialog closes with OK. After each write, the parent list
 * view's save command is found and run, so the layout is persisted through the parent's save path.
 */
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.MetaModel.View;
using CYVIVO.MetaModel;
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.Diagram;

namespace CYVIVO.Wpf.Dashboard.Commands
{
    [Command(ImageName = "DrawPixelFillGrid", Label = "设计", GroupType = WPFCommandGroupNames.编辑)]
    class DesignCommand : ListViewCommand
    {

        public override bool CanExecute(ListLogicalView view)
        {
            // Exactly one row must be selected, and the parent must already be stored, because
            // saving runs on the parent view.
            return view.SelectedEntities.Count == 1 && view.Parent.Current.PersistenceStatus != Domain.PersistenceStatus.Newly;
        }

        public override void Execute(ListLogicalView view)
        {
            var model = view.Current as DashboardSettings;

            var dashboardController = AppRuntime.Service.Resolve<CYVIVO.Dashboard.DashboardController>();

            DiagramDesigner designer = new DiagramDesigner();
            designer.LoadDiagram(model.Layout);

            designer.Saving += (e, o) =>
            {
                model.Layout = designer.SaveDiagram();
                SaveDashboardSettings(view);
                
            };

            ClientRuntime.Workbench.ShowDialog("designer", designer, w =>
            {
                w.Title = "控制台设计器".L10N();
                // Closing with OK writes and saves again even if Saving already fired, so the
                // diagram as it stands at close is what gets stored.
                w.Closing += (s, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        model.Layout = designer.SaveDiagram();
                        SaveDashboardSettings(view);
                    }
                };
            });
        }
        
        /// <summary>
        /// Does nothing when the parent is not a list view or has no ListSaveCommand. The settings
        /// view config removes ListSaveCommand from this view, so saving has to go through the
        /// parent.
        /// </summary>
        private void SaveDashboardSettings(ListLogicalView view)
        {
            ListLogicalView parentView = view.Parent as ListLogicalView;
            if (parentView != null)
            {
                //触发保存命令
                var saveCmd = parentView.Commands.Find(c => c is ListSaveCommand);
                saveCmd?.TryExecute();
            }
        }

    }
}
