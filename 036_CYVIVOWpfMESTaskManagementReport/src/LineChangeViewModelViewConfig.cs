/*
 * Configures the LineChangeViewModel form. Access follows TaskReportViewModel's permissions. The
 * single-column detail view clears the commands, offers a paged lookup for the line and uses radio
 * buttons for the changeover mode.
 */
using CYVIVO;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    internal class LineChangeViewModelViewConfig : WPFViewConfig<LineChangeViewModel>
    {
        protected override void ConfigView()
        {
            View.AssignAuthorize(typeof(TaskReportViewModel));
                
        }

        protected override void ConfigDetailsView()
        {
            View.AssignAuthorize(typeof(TaskReportViewModel));

            View.ClearCommands(true);
            View.UseDetail(columnsCount: 1);
            using(View.OrderProperties(1))
            {
                // The lookup lists only WipResources in Available state whose source is Imported
                // or Manual, passing the paging arguments through, and reloads the data each time
                // it opens.
                View.Property(p => p.ChangeResource).HasLabel("换型产线") 
                    .UseDataSource((e, p, s) => AppRuntime.Service.Resolve<WipResourceController>().GetWipResources(new System.Collections.Generic.List<ResourceState> { ResourceState.Available }, new System.Collections.Generic.List<SyncSourceType> {SyncSourceType.Imported, SyncSourceType.Manual }, p, s))
                    .UsePagingLookUpEditor(e => {e.ReloadDataOnPopping = true; e.DisplayMember = "Name"; })
                    .ShowInDetail(colSpan: 1);
                View.Property(p => p.ChangeType).HasLabel("换型方式").UseRadioEditor()
                    .ShowInDetail(colSpan: 1);


            }
        }

    }
}
