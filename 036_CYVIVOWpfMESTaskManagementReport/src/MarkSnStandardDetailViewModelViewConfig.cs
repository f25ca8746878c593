/*
 * Shows MarkSnStandardDetailViewModel as an inline-editable list in which Value is the only
 * editable column. Every other column is read-only, so entering a value is what drives the item's
 * recomputed InspectionResult.
 */
using CYVIVO;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    internal class MarkSnStandardDetailViewModelViewConfig : WPFViewConfig<MarkSnStandardDetailViewModel>
    {
        protected override void ConfigView()
        {
            View.InlineEdit();
            View.EnableEditing();
            View.UseDefaultBehaviors();
        }

        protected override void ConfigListView()
        {
            View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel), typeof(InspectionViewModel));

            // ListEdit is the only command offered, so rows are edited in place rather than added
            // or removed here.
            View.UseCommands(WPFCommandNames.ListEdit);

            View.Property(p => p.IsSuitable).Readonly();
            View.Property(p => p.InspectionResult).Readonly();
            View.Property(p => p.Category).Readonly();
            View.Property(p => p.Name).Readonly();
            View.Property(p => p.Value);
            View.Property(p => p.LimitLowDisplay).Readonly();
            View.Property(p => p.LimitMaxDisplay).Readonly();
            // Shows the referenced Unit's code in its own labelled, read-only column.
            View.Property(p => p.Unit.Code).HasLabel("单位编码").Readonly();
        }
    }
}
