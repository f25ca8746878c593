/*
 * Sets up the StandardDetailViewModel list as an inline-editable grid with default behaviours. It
 * is authorized under TaskReportViewModel and InspectionViewModel and offers only the ListEdit
 * command.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Editors;
using CYVIVO.MES;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;


namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    internal class StandardDetailViewModelViewConfig : WPFViewConfig<StandardDetailViewModel>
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
            View.UseCommands(WPFCommandNames.ListEdit);

            View.Property(p => p.IsSuitable).Readonly();
            View.Property(p => p.InspectionResult).Readonly();
            View.Property(p => p.Category).Readonly();
            View.Property(p => p.Name).Readonly();

            // Value is the only column left editable. Every other column shown, including the
            // limits and the unit code, is read-only.
            View.Property(p => p.Value);
            View.Property(p => p.LimitLowDisplay).Readonly();
            View.Property(p => p.LimitMaxDisplay).Readonly();
            // Shows the related Unit's code under its own label.
            View.Property(p => p.Unit.Code).HasLabel("单位编码").Readonly();
        }
    }
}
