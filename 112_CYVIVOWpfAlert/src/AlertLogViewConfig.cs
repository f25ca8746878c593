/*
 * Defines how alert log entries appear. The list clears its commands and marks every listed column
 * read-only. The selection view shows alerter code, level and value. The query view filters by
 * alerter through a paged lookup.
 */
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Alert
{
    class AlertLogViewConfig : WPFViewConfig<AlertLog>
    {
        protected override void ConfigListView()
        {
            View.ClearCommands(true);
            View.Property(p => p.AlerterCode).Readonly(true);
            View.Property(p => p.State).Readonly(true);
            View.Property(p => p.Level).Readonly(true);
            View.Property(p => p.Error).Readonly(true);
            View.Property(p => p.Message).Readonly(true);
            View.Property(p => p.StartTime).Readonly(true);
            View.Property(p => p.EndTime).Readonly(true);
            View.Property(p => p.Value).Readonly(true);
        }

        protected override void ConfigSelectionView()
        {
            // Selection rows show only these three fields, without the state or timing columns.
            View.Property(p => p.AlerterCode);
            View.Property(p => p.Level);
            View.Property(p => p.Value);
        }

        protected override void ConfigQueryView()
        {
            // The alerter filter is chosen from a paged lookup over alerters; the display uses the
            // alerter name and the value uses the alerter id.
            View.Property(p => p.AlerterId).UseSelectionViewMeta(
                new SelectionViewMeta()
                {
                    SelectionEntityType = typeof(Alerter),
                    DisplayMemberPath = Alerter.NameProperty,
                    SelectedValuePath = Alerter.IdProperty
                }).UseDataSource((e, p, r) =>
                 {
                     // The lookup rows come from AlertController.GetAlerters. The controller is
                     // resolved from the service container each time the data source runs, and r
                     // is passed through unchanged.
                     return AppRuntime.Service.Resolve<AlertController>().GetAlerters(r);
                 }).HasLabel("名称").UsePagingLookUpEditor().Show();

        }
    }
}
