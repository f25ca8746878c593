/*
 * Opens the marking SN collection view for a task report that has a work order and whose process
 * is of the marking inspection type.
 */
using System;
using CYVIVO;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Tech.Processs;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    /// <summary>
    /// 刻标SN采集
    /// </summary>
    [CommandAttribute(ImageName = "ArrowWithCircleDown", Label = "刻标采集", ToolTip = "刻标采集", GroupType = 10)]
    public class MarkingSnCollectCommand  : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            TaskReportViewModel vm = view.Current as TaskReportViewModel;
            // The null-conditional on Process means a report with no process leaves the command
            // disabled.
            return base.CanExecute(view) && vm != null && vm.WorkOrderId.HasValue && vm.Process?.Type== ProcessType.MARKING_INSPECTION;
        }

        public override void Execute(DetailLogicalView view)
        {
            TaskReportViewModel vm = view.Current as TaskReportViewModel;
            // All collection work is delegated to the view model; this command only gates and
            // starts it.
            vm.CreateMarkSnView();
        }
    }
}
