/*
 * Offers a marking SN collection command on the task report detail view that opens the mark-SN
 * view. It is enabled only when a work order is loaded and the current process is a function
 * check.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    using CYVIVO;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.MES.TaskManagement.Reports;
    using System;
    using System.Runtime.CompilerServices;

    [Command(ImageName="ArrowWithCircleDown", Label="刻标采集", ToolTip="刻标采集", GroupType=GroupType.Normal)]
    public class MarkingSnCollectCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            TaskReportViewModel current = view.Current as TaskReportViewModel;
            if (!base.CanExecute(view) || (current == null) || !current.WorkOrderId.HasValue)
            {
                return false;
            }
            var process = current.Process;
            return (process != null) && (process.Type == ProcessType.FunctionCheck);
        }

        public override void Execute(DetailLogicalView view)
        {
            TaskReportViewModel model = view.Current as TaskReportViewModel;
            // The cast result is not checked here because CanExecute already requires Current to
            // be a TaskReportViewModel.
            model.CreateMarkSnView(false);
        }
    }
}
