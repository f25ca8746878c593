/*
 * Lays out the workstation detail view in four columns and shows resource, process and station as
 * read-only fields. The resource lookup is paged and shows the resource name. The only editable
 * entry is ChangeWorkstation, drawn by the editor registered as ChangeWorkStationEditor at a
 * height of 40, rather than through the read-only fields.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.MED.Core;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.WIP
{
    public class WorkstationViewConfig : WPFViewConfig<Workstation>
    {
        /// <summary>
        /// Configures the view.
        /// </summary>
        protected override void ConfigView()
        {
            View.HasDetailColumnsCount(4);
        }

        /// <summary>
        /// Configures the details view.
        /// </summary>
        protected override void ConfigDetailsView()
        {
            using (View.OrderProperties())
            {
                View.Property(p => p.Resource)
                                .UsePagingLookUpEditor(c =>
                                {
                                    c.DisplayMember = CYVIVO.Resources.WipResources.WipResource.NameProperty.Name;
                                }).Readonly();

                View.Property(p => p.Process).Readonly();

                View.Property(p => p.Station).Readonly();

                View.Property(p => p.ChangeWorkstation)
                            .UseEditor("ChangeWorkStationEditor")
                            .ShowInDetail(height: 40);
            }
        }
    }
}
