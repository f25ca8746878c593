/*
 * Sets up the list of BOM program rows. Permissions come from CheckProgramViewModel, and the
 * red-highlight behavior is attached. The confirm and download commands are offered, and five
 * read-only columns are shown.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.MES.Programfiles.ViewModels;
using CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels.Behaviors;
using CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels.Commands;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels
{
    public class CheckProgramBomViewModelViewConfig : WPFViewConfig<CheckProgramBomViewModel>
    {
        protected override void ConfigListView()
        {
            this.View.AssignAuthorize(typeof(CheckProgramViewModel));
            // The behavior colours cells of the ItemCode, ItemName, SpecificationModel,
            // ProgramfileName and ConfirmStatus columns, which are set up below.
            this.View.AddBehavior<CheckProgramBomViewModel>(typeof(ProgramBomColorBehaviors));
            this.View.UseCommands(typeof(ConfirmProgramCommand), typeof(DownloadProgramCommand));
            this.View.Property(p => p.ItemCode).Show(ShowInWhere.BothListAndView).Readonly();
            this.View.Property(p => p.ItemName).ShowInList(150).Readonly();
            this.View.Property(p => p.SpecificationModel).ShowInList(200).Readonly();
            this.View.Property(p => p.ProgramfileName).HasLabel("程序名称").Readonly();
            this.View.Property(p => p.ConfirmStatus).HasLabel("状态").Readonly();

        }
    }
}
